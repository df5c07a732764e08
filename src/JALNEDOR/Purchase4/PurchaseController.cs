/*
 * Builds the server requests for one purchase endpoint family. The base url comes from the caller,
 * and each method appends an action name and sends the generateId with its own parameters through
 * JsonController, handing the reply to the caller's callbacks.
 */
using System;
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR.Purchase4
{
    public class PurchaseController
    {
        protected string _generateId;
        protected string _url;

        public PurchaseController(string generateId, string url)
        {
            _generateId = generateId;
            _url = url;
        }

        public virtual JsonController<ProductJson> GetJudgeProductInfo(Action<ProductJson> success, Action failure)
        {
            // The action name is concatenated directly onto _url. For example, a Url of
            // "…/android/" gives "…/android/GetJudgeProductInfo".
            return new JsonController<ProductJson>(_url + "GetJudgeProductInfo", success, failure,
                "generateId", _generateId
            );
        }

        public virtual JsonController<PurchaseJson> Buy(string productId, string receipt, string language, string appVer, string model, Action<PurchaseJson> success, Action failure)
        {
            return new JsonController<PurchaseJson>(_url + "Buy", success, failure,
                "generateId", _generateId,
                "receipt", receipt,
                "productId", productId,
                "language", language,
                "appVer", appVer,
                "model", model
            );
        }

        public virtual JsonController<PurchaseJson> Buy(string productId, string receipt, Action<PurchaseJson> success, Action failure)
        {
            // Fills language, app version and device model from Unity. systemLanguage is sent by
            // enum name, such as "Japanese".
            return Buy(productId, receipt, Application.systemLanguage.ToString(), Application.version, SystemInfo.deviceModel, success, failure);
        }

        //購入チェック　productIdはandroidのみに必要
        public virtual JsonController<PurchaseJson> CheckReceipt(string productId, string receipt, Action<PurchaseJson> success, Action failure)
        {
            return new JsonController<PurchaseJson>(_url + "CheckReceipt", success, failure,
                "generateId", _generateId,
                "productId", productId,
                "receipt", receipt
            );
        }
    }
}
