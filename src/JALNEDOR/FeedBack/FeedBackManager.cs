//*************************************************************
/// <summary>
/// フィードバックの送信処理 
/// </summary>
//*************************************************************

namespace JALNEDOR.FeedBack
{
    using System;
    using Json;

    public static class FeedBackManager
    {
        /// <summary>
        /// Building the JsonController starts the POST at once, and the controller is returned so
        /// callers can poll IsComplete or CurrentStatus. The eight arguments form four key/value
        /// fields: type 0 is sent as the text 0, and a null generate_id or comment drops that
        /// field.
        /// </summary>
        public static JsonController<FeedBackJson>Send( string generate_id, int type, string comment, string app_ver, Action<FeedBackJson> success = null, Action failure = null )
        {
            return new JsonController<FeedBackJson> ( Url.FeedBack("Send"), success, failure
                                                                , "generate_id", generate_id
                                                                , "type", type
                                                                , "comment", comment
                                                                , "app_ver", app_ver
                                                                );
        }
    }
}
