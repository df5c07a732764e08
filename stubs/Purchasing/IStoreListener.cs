// Stands in for Unity IAP's store interfaces: IStoreListener, IStoreController, IExtensionProvider.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }

    /// <summary>
    /// The stand-in store offers no store-specific extensions.
    /// </summary>
    public interface IExtensionProvider
    {
    }
}
