// Stands in for Unity IAP's UnityPurchasing and its store controller: starts the store and carries out purchases.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// On the next frame the listener gets OnInitialized with every product asked for (none
        /// holding a receipt), or OnInitializeFailed when no product was asked for.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController controller = new StoreController(listener, builder.products);
            StoreRunner.Post(() =>
            {
                if (controller.products.all.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    listener.OnInitialized(controller, controller);
                }
            });
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;

        public StoreController(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.ConvertAll(d => new Product(d)).ToArray());
        }

        public ProductCollection products { get; private set; }

        /// <summary>
        /// Answers on the next frame: OnPurchaseFailed(PaymentDeclined), or ProcessPurchase with a
        /// receipt when a test has set the product paid.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogWarning("Trying to purchase null Product");
                return;
            }

            bool isPaid = StandardPurchasingModule.TakePaid(product.definition.id);
            StoreRunner.Post(() =>
            {
                if (!isPaid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                StandardPurchasingModule.Pay(product);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(IStoreExtension)this;
        }

        /// <summary>
        /// On the next frame every product that holds a receipt goes to ProcessPurchase again, then
        /// the callback hears true.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            StoreRunner.Post(() =>
            {
                foreach (Product product in products.all)
                {
                    if (product.hasReceipt)
                    {
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                }
                callback(true);
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product == null)
            {
                Debug.LogWarning("Unable to confirm purchase with null Product");
            }
        }
    }

    /// <summary>
    /// Runs the store's answers on the next frame, as the store's own callbacks come later than the
    /// call. An answer that throws is logged and the others still run.
    /// </summary>
    internal class StoreRunner : MonoBehaviour
    {
        private static StoreRunner runner;
        private static readonly List<Action> queue = new List<Action>();

        public static void Post(Action action)
        {
            if (runner == null)
            {
                // A new runner means a new run (or the engine was reset): answers of the old one are dropped.
                queue.Clear();
                GameObject host = new GameObject("UnityPurchasing");
                DontDestroyOnLoad(host);
                runner = host.AddComponent<StoreRunner>();
            }
            queue.Add(action);
        }

        private void Update()
        {
            Action[] actions = queue.ToArray();
            queue.Clear();
            foreach (Action action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
