//*************************************************************
/// <summary>
/// 汎用処理 
/// </summary>
//*************************************************************
namespace JALNEDOR
{
    using System;
    using Json;

    /// <summary>
    /// 汎用情報クラス
    /// </summary>
    public class General
    {
        #region API

        ////--------------------------
        /// <summary>
        /// 汎用マスタリストの取得
        /// </summary>
        ////--------------------------
        public JsonController<GeneralJson> GetGeneralList(Action<GeneralJson> success, Action failure)
        {
            // With no parameters the request is a GET to the general base plus
            // /General/GetGeneralList; it starts as soon as the controller is built, and success
            // receives the parsed GeneralJson.
            return new JsonController<GeneralJson>( Url.General( "GetGeneralList" ), success, failure);
        }

        #endregion
    }
}
