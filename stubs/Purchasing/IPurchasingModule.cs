// Stands in for Unity IAP's UnityEngine.Purchasing.Extension.IPurchasingModule, the store module a configuration is built for, and IStoreExtension.
namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }
}
