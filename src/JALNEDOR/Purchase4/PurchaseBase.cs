/*
 * Drives one Unity IAP session for a product list. Initialize registers the ids with a
 * ConfigurationBuilder and starts UnityPurchasing with this object as listener. OnInitialized
 * stores the controller and looks up Product, and subclasses then start a purchase, a server Buy
 * check or a receipt check. Store events reach ProcessPurchase, which hands each one to whichever
 * one-shot handler _processPurchase holds at that moment and clears it. Server outcomes end in
 * Success or Failure, which pass this object to the caller's callbacks. After IsFailure is set,
 * later success handlers and ProcessPurchase throw.
 */
using System;
using System.Text;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace JALNEDOR.Purchase4
{
    /// <summary>
    /// 購入処理を行います
    /// </summary>
    public abstract class PurchaseBase : IStoreListener, IPurchase
    {
        /// <summary>
        /// ユーザー情報を取得しているIDです
        /// </summary>
        private string _generateId;

        /// <summary>
        /// 課金処理
        /// </summary>
        private IStoreController _storeController;

        /// <summary>
        /// 課金処理拡張機能
        /// </summary>
        private IExtensionProvider _extensionProvider;

        /// <summary>
        /// 購入要求に成功した時に呼び出されるメソッド
        /// </summary>
        private Action<IPurchase> _success;

        /// <summary>
        /// 購入要求に失敗した時に呼び出されるメソッド
        /// </summary>
        private Action<IPurchase> _failure;

        /// <summary>
        /// ProcessPurchaseで利用さえます
        /// </summary>
        protected Func<PurchaseEventArgs, PurchaseProcessingResult> _processPurchase;

        /// <summary>
        /// アプリ内課金の種類
        /// </summary>
        public abstract ProductType ProductType { get; }

        /// <summary>
        /// API通信先
        /// </summary>
        public abstract string Url { get; }

        /// <summary>
        /// Leaves everything unset so a subclass can call Initialize later, as ProductLoaderBase
        /// does once the server has returned the ids. Until then _storeController is null.
        /// </summary>
        protected PurchaseBase()
        {
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="generateId">User登録しているID</param>
        /// <param name="productId">課金リストのID</param>
        /// <param name="success">購入要求に成功した時に呼び出されるメソッド</param>
        /// <param name="failure">購入要求に失敗した時に呼び出されるメソッド</param>
        public PurchaseBase(string generateId, string productId, Action<IPurchase> success, Action<IPurchase> failure)
        {
            // Initialize runs inside the base constructor, so the subclass overrides of
            // ProductType and Url are read before the subclass constructor body runs.
            Initialize(generateId, success, failure, productId);
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="generateId">User登録しているID</param>
        /// <param name="productId">課金リストのID</param>
        /// <param name="success">購入要求に成功した時に呼び出されるメソッド</param>
        /// <param name="failure">購入要求に失敗した時に呼び出されるメソッド</param>
        public PurchaseBase(string generateId, string[] productId, Action<IPurchase> success, Action<IPurchase> failure)
        {
            // Same as the single-id constructor, but several ids are registered with the store.
            // The first id becomes ProductId, the product this object buys and checks.
            Initialize(generateId, success, failure, productId);
        }

        /// <summary>
        /// 購入レシート情報
        /// </summary>
        public virtual PurchaseJson PurchaseJson { get; protected set; }

        /// <summary>
        /// 失敗しているかどうか
        /// </summary>
        public virtual bool IsFailure { get; protected set; }

        /// <summary>
        /// ProductId
        /// </summary>
        protected virtual string ProductId { get; private set; }

        /// <summary>
        /// 利用している商品
        /// </summary>
        protected virtual Product Product { get; private set; }

        /// <summary>
        /// 取引している商品リスト
        /// </summary>
        public virtual Product[] Products
        {
            // Reads through the store controller, so it is valid only after OnInitialized has
            // stored it. GetProduct relies on it.
            get { return _storeController.products.all; }
        }

        /// <summary>
        /// 初期化処理を行います
        /// </summary>
        /// <param name="generateId">User登録しているID</param>
        /// <param name="success">購入要求に成功した時に呼び出されるメソッド</param>
        /// <param name="failure">購入要求に失敗した時に呼び出されるメソッド</param>
        /// <param name="productId">課金リストのID</param>
        protected virtual void Initialize(string generateId, Action<IPurchase> success, Action<IPurchase> failure, params string[] productId)
        {
            _generateId = generateId;
            _success = success;
            _failure = failure;

            // Only the first id becomes ProductId. For example, with {"a","b"} ProductId is "a",
            // while both ids are registered with the store. An empty array leaves ProductId null,
            // so GetProduct later returns null.
            if (productId != null && 0 < productId.Length)
            {
                ProductId = productId[0];
            }

            StandardPurchasingModule module = StandardPurchasingModule.Instance();
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

            // Every id is registered with the same subclass ProductType, so one object holds
            // either consumables or subscriptions, never both.
            for (int i = 0, n = productId.Length; i < n; i++)
            {
                builder.AddProduct(productId[i], ProductType);
            }

            // The handler is armed before the store starts. The first matching purchase the store
            // delivers before any other handler is set goes to ProcessPurchaseInitialize, which
            // leaves it Pending.
            _processPurchase = ProcessPurchaseInitialize;
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// 初期化処理の成功コールバック
        /// </summary>
        /// <param name="controller">課金処理</param>
        /// <param name="extensions">拡張機能</param>
        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Log("OnInitialized");

            // The controller and extensions exist only from here on. InitiatePurchase,
            // ConfirmPendingPurchase, Restore and Products all depend on them.
            _storeController = controller;
            _extensionProvider = extensions;
            // Product is null when ProductId is empty or the store does not list it. The buyers
            // check for that before deciding between buying and checking.
            Product = GetProduct(ProductId);
        }

        /// <summary>
        /// 初期化処理の失敗コールバック
        /// </summary>
        /// <param name="error">失敗理由</param>
        public virtual void OnInitializeFailed(InitializationFailureReason error)
        {
            LogError("OnInitializeFailed(InitializationFailureReason:", error, ")");

            // Besides calling the failure callback, the flag makes any later CheckBuySuccess,
            // CheckReceiptSuccess or ProcessPurchase call throw.
            IsFailure = true;
            Failure();
        }

        /// <summary>
        /// 課金処理を開始します
        /// </summary>
        protected virtual void InitiatePurchase()
        {
            // The handler is switched before the store call so that the store's answer to this
            // purchase, arriving through ProcessPurchase, goes to ProcessPurchaseInitiatePurchase.
            _processPurchase = ProcessPurchaseInitiatePurchase;
            _storeController.InitiatePurchase(Product);
        }

        protected virtual void CheckBuy()
        {
            PurchaseController controller = new PurchaseController(_generateId, Url);
            // Sends ProductId with the receipt of Product, so Product must be set. Callers reach
            // here either after checking hasReceipt or from ProcessPurchase, which assigns it.
            controller.Buy(ProductId, Product.receipt, CheckBuySuccess, CheckBuyFailed);
        }

        protected virtual void CheckBuySuccess(PurchaseJson purchaseJson)
        {
            // A Buy reply that arrives after a failure was already reported throws instead of also
            // reporting success.
            if (IsFailure) { throw new Exception(DateTime.Now + " : " + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name); }

            PurchaseJson = purchaseJson;

            // A false purchaseState counts as a failed buy even though the request itself
            // succeeded.
            if (purchaseJson.purchaseState)
            {
                Log("CheckBuySuccess");

                // Success runs before the consumable is confirmed, and the success callback
                // already sees PurchaseJson set.
                Success();

                //消費型の場合、確認PendingPurchaseを行う必要があります
                if (ProductType == ProductType.Consumable)
                {
                    ConfirmPendingPurchase();
                }
            }
            else
            {
                CheckBuyFailed();
            }
        }

        protected virtual void CheckBuyFailed()
        {
            LogError("CheckBuyFailed");

            // Serves both as the request failure callback and as the path for a false
            // purchaseState. Unlike CheckReceiptFailed, it does not throw.
            IsFailure = true;
            Failure();
        }

        /// <summary>
        /// レシート確認を行います
        /// </summary>
        /// <param name="success">成功時の処理</param>
        /// <param name="failure">失敗時の処理</param>
        public virtual void CheckReceipt(Action<PurchaseJson> success = null, Action failure = null)
        {
            // Checks ProductId, the first registered id. ProductLoaderBase seals this overload as
            // a no-op.
            CheckReceipt(ProductId, success, failure);
        }

        /// <summary>
        /// レシート確認を行います
        /// </summary>
        /// <param name="productId">プロダクトID</param>
        /// <param name="success">成功時の処理</param>
        /// <param name="failure">失敗時の処理</param>
        public virtual void CheckReceipt(string productId, Action<PurchaseJson> success = null, Action failure = null)
        {
            // CheckReceiptFailed throws in this class, so the finally block is what guarantees the
            // caller's failure callback still runs. The exception then continues out of the
            // wrapper.
            Action _failure = () =>
            {
                try
                {
                    CheckReceiptFailed();
                }
                finally
                {
                    // さすがにつかいどころないかも
                    if (failure != null)
                    {
                        failure.Invoke();
                    }
                }
            };

            // The caller's success runs only after CheckReceiptSuccess returns. Any exception from
            // either one, including the one CheckReceiptFailed throws for a false purchaseState or
            // a set IsFailure, is routed to the failure wrapper.
            Action<PurchaseJson> _success = purchaseJson =>
            {
                try
                {
                    CheckReceiptSuccess(purchaseJson);

                    if (success != null)
                    {
                        success.Invoke(purchaseJson);
                    }
                }
                catch
                {
                    // ここにきた場合重複の商品があると思われる
                    _failure();
                }
            };

            // With no id, or below with no product, receipt or transaction id, CheckReceiptFailed
            // is called directly. The exception then reaches the caller of CheckReceipt, and the
            // failure action passed to it is never called.
            if (string.IsNullOrEmpty(productId))
            {
                CheckReceiptFailed();
            }
            else
            {
                // Product is replaced by the store entry for this id, so a later InitiatePurchase
                // or ConfirmPendingPurchase acts on it.
                Product = GetProduct(productId);

                if (Product == null || string.IsNullOrEmpty(Product.receipt) || string.IsNullOrEmpty(Product.transactionID))
                {
                    CheckReceiptFailed();
                }
                else
                {
                    PurchaseController controller = new PurchaseController(_generateId, Url);
                    controller.CheckReceipt(productId, Product.receipt, _success, _failure);
                }
            }
        }

        protected virtual void CheckReceiptSuccess(PurchaseJson purchaseJson)
        {
            // Same guard as in CheckBuySuccess.
            if (IsFailure) { throw new Exception(DateTime.Now + " : " + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name); }

            PurchaseJson = purchaseJson;

            // Unlike CheckBuySuccess, a true state calls neither Success nor the confirm step. The
            // caller learns of it through the success action given to CheckReceipt.
            if (purchaseJson.purchaseState)
            {
                Log("CheckReceiptSuccess");
            }
            else
            {
                CheckReceiptFailed();
            }
        }

        protected virtual void CheckReceiptFailed()
        {
            LogError("CheckReceiptFailed");

            // The failure is reported first and the exception comes after, so no code following a
            // CheckReceiptFailed call runs. The iOS subscription buyer overrides this method to
            // return early in one case.
            IsFailure = true;
            Failure();

            throw new Exception(DateTime.Now + " : " + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// PendingPurchaseの確認を行います、消費タイプの場合は必須です
        /// </summary>
        protected virtual void ConfirmPendingPurchase()
        {
            // Tells the store the item was delivered. Without this step the store keeps the
            // purchase pending and delivers it again through ProcessPurchase on a later start.
            _storeController.ConfirmPendingPurchase(Product);
        }

        /// <summary>
        /// 購入履歴の復元を行います
        /// </summary>
        public virtual void Restore(Action<bool> result)
        {
            // Receipts the store replays while restoring go to ProcessPurchaseRestore.
            _processPurchase = ProcessPurchaseRestore;
            // Uses the Apple store extension. The callback receives true when the restore finished
            // and false when it failed.
            _extensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(result);
        }

        /// <summary>
        /// ProcessPurchase振り分け処理をセットするメソッドです
        /// </summary>
        /// <param name="e">課金イベント</param>
        /// <returns>処理の結果</returns>
        public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Log("ProcessPurchase(PurchaseEventArgs:", e.purchasedProduct.definition.storeSpecificId, ")");

            if (IsFailure) { throw new Exception(DateTime.Now + " : " + GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name); }

            // Events for another id, events without a transaction id, and events arriving with no
            // armed handler stay Pending, so the store delivers them again later.
            if (_processPurchase == null || e.purchasedProduct.definition.storeSpecificId != ProductId || string.IsNullOrEmpty(e.purchasedProduct.transactionID))
            {
                return PurchaseProcessingResult.Pending;
            }

            // The purchased product replaces Product, so the handler and CheckBuy work on the
            // receipt from this event.
            Product = e.purchasedProduct;

            // The handler is cleared before it runs, so each armed handler handles exactly one
            // event. A second event while nothing new is armed stays Pending.
            Func<PurchaseEventArgs, PurchaseProcessingResult> tempProcessPurchase = _processPurchase;
            _processPurchase = null;

            return tempProcessPurchase.Invoke(e);
        }

        /// <summary>
        /// The three default handlers all leave the purchase Pending. ProductBuyerBase overrides
        /// only the InitiatePurchase handler.
        /// </summary>
        protected virtual PurchaseProcessingResult ProcessPurchaseInitialize(PurchaseEventArgs e)
        {
            return PurchaseProcessingResult.Pending;
        }

        protected virtual PurchaseProcessingResult ProcessPurchaseInitiatePurchase(PurchaseEventArgs e)
        {
            return PurchaseProcessingResult.Pending;
        }

        protected virtual PurchaseProcessingResult ProcessPurchaseRestore(PurchaseEventArgs e)
        {
            return PurchaseProcessingResult.Pending;
        }

        /// <summary>
        /// 購入失敗時の処理
        /// </summary>
        /// <param name="i">購入失敗したProduct</param>
        /// <param name="p">購入失敗の理由</param>
        public virtual void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            LogError("OnPurchaseFailed(Product:", i.definition.storeSpecificId, ", PurchaseFailureReason:", p, ")");
            // A failed or cancelled store purchase takes the same failure path as a failed server
            // check.
            IsFailure = true;
            Failure();
        }

        /// <summary>
        /// 購入状態から渡されてきた文字列をもとに購入状態を返します
        /// </summary>
        /// <param name="productId">購入状態を取得したい文字列</param>
        /// <returns>購入状態</returns>
        public virtual Product GetProduct(string productId)
        {
            // Matches on storeSpecificId. For example, with products {"a","b"} and the id "b", the
            // loop returns the second entry, while an empty or unknown id returns null.
            if (string.IsNullOrEmpty(productId) || Products == null || Products.Length == 0)
            {
                return null;
            }

            for (int i = 0, n = Products.Length; i < n; i++)
            {
                Product product = Products[i];

                if (product == null || product.definition == null) { continue; }
                if (product.definition.storeSpecificId != productId) { continue; }

                return product;
            }

            return null;
        }

        /// <summary>
        /// 成功時に呼び出すメソッド
        /// </summary>
        protected virtual void Success()
        {
            if (_success != null)
            {
                _success.Invoke(this);
            }
        }

        /// <summary>
        /// 失敗時に呼び出すメソッド
        /// </summary>
        protected virtual void Failure()
        {
            // IsFailure is set here as well, so every path through Failure marks the object failed
            // before the callback runs.
            IsFailure = true;

            if (_failure != null)
            {
                _failure.Invoke(this);
            }
        }

        /// <summary>
        /// One builder is shared by every instance and cleared at the start of each AppendString
        /// call. The text is copied out with ToString before the method returns.
        /// </summary>
        private static StringBuilder _stringBuilder = new StringBuilder();

        private string AppendString(params object[] text)
        {
            _stringBuilder.Length = 0;

            if (this != null)
            {
                _stringBuilder.Append(GetType().FullName).Append(" : ");
            }

            for (int i = 0, size = text.Length; i < size; i++)
            {
                // Null arguments print as the word null. Other values use their ToString, so enum
                // values print by name, as in
                // "…OnInitializeFailed(InitializationFailureReason:NoProductsAvailable)".
                _stringBuilder.Append(text[i] == null ? "null" : text[i]);
            }

            return _stringBuilder.ToString();
        }

        public string Log(params object[] text)
        {
            // Returns the formatted text as well as logging it. LogError differs only in the Unity
            // log level.
            string value = AppendString(text);
            UnityEngine.Debug.Log(value);

            return value;
        }

        public string LogError(params object[] text)
        {
            string value = AppendString(text);
            UnityEngine.Debug.LogError(value);

            return value;
        }
    }
}
