using System.Linq;
using JALNEDOR.Purchase4;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary> The active nodes a shop built from its template (the template itself stays inactive). </summary>
        private static T[] Clones<T>() where T : Component
        {
            return Object.FindObjectsOfType<T>().Where(n => n.name.EndsWith("(Clone)")).ToArray();
        }

        [Fact]
        public void CoinPurchaseTurnsDiamondsIntoCoinsAndShortDiamondsOpenTheDiamondShop()
        {
            using (var play = new Play())
            {
                play.Load("House");
                var shop = Play.Find<CoinShop>();
                shop.Open();
                SaveData.Instance.diamond = 30;
                CoinShopNode[] nodes = Clones<CoinShopNode>();
                nodes[1].Click();
                shop.Buy();
                Assert.Equal(10, SaveData.Instance.diamond);
                Assert.Equal(5250, SaveData.Instance.coin);

                nodes[1].Click();
                Assert.True(Play.Get<Window>(Play.Find<DiamondShop>(), "listWindow").openFlag);
            }
        }

        [Fact]
        public void PaidDiamondPurchaseCreditsTheProductsDiamondsAndAnUnpaidOneNothing()
        {
            using (var play = new Play())
            {
                play.Load("House");
                var shop = Play.Find<DiamondShop>();
                shop.Open();
                Engine.Frames(3);
                DiamondShopNode node = Clones<DiamondShopNode>()[1];
                Assert.Equal(55, node.productDto.volume);

                node.Click();
                Engine.Frames(3);
                Assert.Equal(0, SaveData.Instance.diamond);

                StandardPurchasingModule.TestSetPaid(node.productDto.productId);
                node.Click();
                Engine.Frames(3);
                Assert.Equal(55, SaveData.Instance.diamond);
                Assert.True(Play.Get<Window>(shop, "resultWindow").openFlag);
            }
        }

        [Fact]
        public void IOSBuyerGoesOnAfterTheStoreRestoresAndTheServerAcceptsAReceiptOnce()
        {
            using (var play = new Play())
            {
                IPurchase paid = null;
                PurchaseJson again = null;
                int failures = 0;
                StandardPurchasingModule.TestSetPaid("diamond_120");
                new JALNEDOR.Purchase4.iOS.Consumable.ProductBuyer("user-1", "diamond_120", p => paid = p, p => failures++);
                Engine.Frames(5);
                Assert.NotNull(paid);
                Assert.True(paid.PurchaseJson.purchaseState);
                Assert.Equal(0, failures);

                // A receipt the server credited once is refused the second time.
                new PurchaseController("user-1", JALNEDOR.Url.iOSConsumable).Buy("diamond_120", paid.GetProduct("diamond_120").receipt, json => again = json, () => failures++);
                Engine.Frames(3);
                Assert.False(again.purchaseState);
            }
        }
    }
}
