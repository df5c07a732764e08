//*************************************************************
/// <summary>
/// フィードバックの結果json 
/// </summary>
//*************************************************************

namespace JALNEDOR.FeedBack
{
    using System;
    using Json;

    /// <summary>
    /// Reply to FeedBack/Send: the JsonBase eof, error and serverDateTime fields, plus the integer
    /// read from the reply's result key.
    /// </summary>
    [Serializable]
    public class FeedBackJson : JsonBase
    {
        public int result;

        public FeedBackJson( int result)
        {
            this.result = result;
        }
    }
}
