// Stands in for Unity IAP's ConfigurationBuilder: the list of products asked of the store.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// Adds a product; a second one with the same id is ignored.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.Find(p => p.id == id) == null)
            {
                products.Add(new ProductDefinition(id));
            }
            return this;
        }
    }
}
