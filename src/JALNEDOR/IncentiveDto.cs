//*************************************************************
/// <summary>
/// 案件情報のデータクラス
/// </summary>
//*************************************************************
namespace JALNEDOR
{
    using System;

    /// <summary>
    /// One campaign, shown at the spot of the same id.
    /// </summary>
    [Serializable]
    public class IncentiveDto
    {
        public int id;
        public int spot;
        public string title;
        public string message;
        public string textOk;
        public string textNg;
        public string url;
    }
}
