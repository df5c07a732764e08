using System;
using System.IO;
using System.Linq;
using JALNEDOR.Purchase4;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary> The active nodes a shop built from its template (the template itself stays inactive). </summary>
        private static T[] Clones<T>() where T : Component
        {
            // Instantiate names each copy "<name>(Clone)" and FindObjectsOfType returns active
            // objects only, so the inactive template is left out.
            return UnityEngine.Object.FindObjectsOfType<T>().Where(n => n.name.EndsWith("(Clone)")).ToArray();
        }

        /// <summary>
        /// Boots (so the master versions the gacha checks are saved), goes to House and opens the gacha.
        /// </summary>
        private static GachaWindow OpenGacha(Play play)
        {
            // Starting at AssetLoad runs the boot, and 10 s is the time allowed for it to reach
            // Title.
            play.Load("AssetLoad");
            Engine.Wait(10f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Play.Find<TitleManager>().NextScene();
            Engine.Wait(3f);
            var gacha = Play.Find<GachaWindow>();
            gacha.Open();
            gacha.CLickTab(0);
            return gacha;
        }

        /// <summary> The server's data with one file replaced. </summary>
        private static string ServerData(string file, string text)
        {
            // A fresh folder for each call, so the replaced file never touches the shared server
            // data or another test's copy.
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            string from = Path.Combine(AppContext.BaseDirectory, "GameServerData");
            foreach (string path in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(data, Path.GetRelativePath(from, path));
                // Subfolders are created before copying, since File.Copy does not create
                // directories.
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(path, target);
            }
            // Written after the copy, so it replaces the copied file of that name; the name may
            // include a subfolder.
            File.WriteAllText(Path.Combine(data, file), text);
            return data;
        }

        [Fact]
        public void GachaDrawPaysAndGrantsTheCatAndConvertsItOverTheCapIntoTheGachasItem()
        {
            // One gacha of each type the list shows, all drawing cat 1 (a cap of 10) and turning it into 3 diamonds over the cap.
            string mst = "\"group_id\":1,\"step\":0,\"cycle\":0,\"name\":\"g\",\"des_top\":\"\",\"des_window\":\"\",\"des_button\":\"\",\"price\":\"14_0_100\",\"data\":\"1_gacha_2\"," +
                "\"bonus\":\"\",\"convert_rate\":\"3_6\",\"convert_item_rate\":\"1/2_0_3\"";
            string gachaJson = "{\"mstGachaList\":[{\"id\":1,\"type\":1," + mst + "},{\"id\":2,\"type\":2," + mst + "},{\"id\":3,\"type\":3," + mst + "}]," +
                "\"gachaDataList\":[{\"id\":1,\"gacha_id\":2,\"piece_id\":1,\"weight\":1,\"piece_weight\":1,\"item_category\":1,\"item_id\":1,\"item_volume\":1,\"rare\":3}]}";
            using (var play = new Play(serverData: ServerData(Path.Combine("shops", "gacha.json"), gachaJson)))
            {
                GachaWindow gacha = OpenGacha(play);
                // Each draw costs 100 coins: 250 pays for two draws and leaves 50, too few for a
                // third.
                SaveData.Instance.coin = 250;
                int padPoint = SaveData.Instance.padPoint;
                // Brings cat 1 to exactly 9 whatever the save holds, so the first draw reaches the
                // cap of 10 and the second goes over it.
                BuyManager.AddItem(BuyManager.Category.Cat, 1, 9 - BuyManager.GetPossesionNum(BuyManager.Category.Cat, 1));
                GachaTypeNode coinNode = Play.Get<GachaTypeNode>(gacha, "coinNode");

                coinNode.ClickPlay(0);
                gacha.ClickConfirm();
                Engine.Wait(5f);
                Assert.Equal(150, SaveData.Instance.coin);
                Assert.Equal(10, BuyManager.GetPossesionNum(BuyManager.Category.Cat, 1));

                coinNode.ClickPlay(0);
                gacha.ClickConfirm();
                Engine.Wait(5f);
                Assert.Equal(50, SaveData.Instance.coin);
                // Over the cap the cat is not added, and the 3 diamonds take its place.
                Assert.Equal(10, BuyManager.GetPossesionNum(BuyManager.Category.Cat, 1));
                Assert.Equal(3, SaveData.Instance.diamond);
                // The converted draw leaves padPoint as it was.
                Assert.Equal(padPoint, SaveData.Instance.padPoint);

                // Too few coins: the lack window instead of a draw.
                coinNode.ClickPlay(0);
                Assert.True(Play.Get<Window>(Play.Get<LackWindow>(gacha, "lackWindow"), "window").openFlag);
                Assert.False(Play.Get<Window>(gacha, "confirmWindow").openFlag);
            }
        }

        [Fact]
        public void StepUpGoesThroughItsStepsWithAChosenDropAndLocksWhenItsCyclesAreUsed()
        {
            using (var play = new Play())
            {
                GachaWindow gacha = OpenGacha(play);
                gacha.CLickTab(2);
                GachaTypeNode stepUp = Play.Get<GachaTypeNode>(gacha, "stepUpNode");
                // Two cycles of two steps use exactly the 300 diamonds, as checked after the loop.
                SaveData.Instance.diamond = 300;
                for (int cycle = 0; cycle < 2; cycle++)
                {
                    stepUp.ClickPlay(0);
                    gacha.ClickConfirm();
                    Engine.Wait(5f);

                    // Step 2 adds a drop the player picks.
                    int cats = BuyManager.GetPossesionNum(BuyManager.Category.Cat, 3);
                    stepUp.ClickPlay(0);
                    gacha.ClickConfirm();
                    // Confirming step 2 opens the select window instead of drawing at once.
                    Assert.True(Play.Get<Window>(gacha, "selectWindow").openFlag);
                    // Cat 3 is picked so that its count alone shows the chosen drop was granted.
                    Clones<GachaSelectNode>().First(n => n.gachaData.item_id == 3).Click();
                    gacha.ClickDecideSelect();
                    Engine.Wait(5f);
                    Assert.Equal(cats + 1, BuyManager.GetPossesionNum(BuyManager.Category.Cat, 3));
                }
                Assert.Equal(0, SaveData.Instance.diamond);
                Assert.True(Play.Get<GameObject>(stepUp, "lockObject").activeSelf);
            }
        }

        [Fact]
        public void FreeDrawAfterAVideoCoolsDownAndDiamondsSkipTheCooldown()
        {
            using (var play = new Play())
            {
                GachaWindow gacha = OpenGacha(play);
                GachaTypeNode coinNode = Play.Get<GachaTypeNode>(gacha, "coinNode");
                // The video is made ready and given two frames to take effect before the click.
                MainManager.Instance.VideoReadey();
                Engine.Frames(2);
                coinNode.ClickMovie();
                Assert.True(Play.Get<Window>(gacha, "movieConfirmWindow").openFlag);
                gacha.ClickMovieConfirm();
                Engine.Wait(5f);
                Assert.False(Play.Get<Window>(gacha, "movieConfirmWindow").openFlag);

                // Cooling down: the skip window, 5 diamonds an hour begun (4 h: 20).
                Play.Get<Window>(gacha, "movieConfirmWindow").openFlag = false;
                coinNode.ClickMovie();
                Assert.True(Play.Get<Window>(gacha, "shorterWindow").openFlag);
                Assert.Equal("20", Play.Get<UnityEngine.UI.Text>(gacha, "shorterNeedText").text);
                // Without enough diamonds for the 20, the lack window opens instead.
                gacha.ClickShorterWork();
                Assert.True(Play.Get<Window>(Play.Get<LackWindow>(gacha, "lackWindow"), "window").openFlag);

                // 25 − 20 leaves the 5 checked below.
                SaveData.Instance.diamond = 25;
                gacha.ClickShorterWork();
                Engine.Frames(3);
                Assert.Equal(5, SaveData.Instance.diamond);
                Assert.False(Play.Get<Window>(gacha, "shorterWindow").openFlag);
                // With the cooldown skipped, a newly readied video opens the movie confirm again.
                MainManager.Instance.VideoReadey();
                Engine.Frames(2);
                coinNode.ClickMovie();
                Assert.True(Play.Get<Window>(gacha, "movieConfirmWindow").openFlag);
            }
        }

        [Fact]
        public void LoginBonusGrantsTodaysEventAndNormalRewardsOnceADay()
        {
            using (var play = new Play())
            {
                // A registered player past the tutorial comes into House: the bonus windows open by themselves.
                play.Load("House");
                Engine.Wait(1f);
                SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
                SaveData.Instance.SaveAllData();
                // The first visit sets up the save. Marking the tutorial finished and saving
                // before this second load is what lets the bonus windows open.
                play.Load("House");
                Engine.Wait(1f);
                var bonus = Play.Find<LoginBonusWindow>();
                Assert.True(Play.Get<Window>(bonus, "eventWindow").openFlag);
                bonus.ClickEventButton();
                Engine.Frames(3);
                Assert.Equal(300, SaveData.Instance.coin);
                bonus.ClickCloseGet();
                // The normal window follows once the event one is closed, and 2 s lets it open.
                Engine.Wait(2f);

                Assert.True(Play.Get<Window>(bonus, "normalWindow").openFlag);
                bonus.ClickNormalButton();
                Engine.Frames(3);
                // The normal reward adds 500 to the event's 300: 300 + 500 = 800.
                Assert.Equal(800, SaveData.Instance.coin);
                Assert.Equal(1, SaveData.Instance.totalLogin);

                // The same day again: nothing to receive, the window stays shut.
                play.Load("House");
                Engine.Wait(1f);
                bonus = Play.Find<LoginBonusWindow>();
                Assert.False(Play.Get<Window>(bonus, "eventWindow").openFlag);
                Assert.False(Play.Get<Window>(bonus, "normalWindow").openFlag);
            }
        }

        [Fact]
        public void NewsIsReadAndAPresentIsReceivedOnceThenBothAreDeleted()
        {
            using (var play = new Play())
            {
                play.Load("House");
                var news = Play.Find<NewsManager>();
                news.Open();
                Engine.Frames(3);
                NewsNode[] nodes = Clones<NewsNode>();
                Assert.True(nodes[0].isUnread);
                // Opening an unread node marks it read (read = 1) and shows the detail.
                nodes[0].ClickNode();
                Engine.Frames(3);
                Assert.Equal(1, nodes[0].newsDto.read);
                Assert.True(Play.Get<Window>(news, "detailWindow").openFlag);

                int diamond = SaveData.Instance.diamond;
                // Node 1 carries the present of 10 diamonds.
                nodes[1].ClickNode();
                news.ClickGetPresent();
                Engine.Frames(3);
                Assert.Equal(diamond + 10, SaveData.Instance.diamond);
                // Once the present is received, its button hides so it cannot be taken twice.
                Assert.False(Play.Get<GameObject>(news, "presentButton").activeSelf);

                // Both nodes are read now, so deleting the read ones empties the list.
                news.ClickDeleteRead();
                Engine.Frames(3);
                Assert.True(Play.Get<GameObject>(news, "noNewsObject").activeSelf);
            }
        }

        [Fact]
        public void HelpPagesThroughACategoryAndOpensAPlacesHelpOnlyTheFirstTime()
        {
            using (var play = new Play())
            {
                play.Load("House");
                var help = Play.Find<HelpWindow>();
                help.Open();
                HelpNode[] nodes = Clones<HelpNode>();
                Assert.Equal("h1", Play.Get<UnityEngine.UI.Text>(nodes[0], "nameTet").text);
                nodes[0].Click();
                GameObject prev = Play.Get<GameObject>(help, "prevButton");
                GameObject next = Play.Get<GameObject>(help, "nextButton");
                // Category h1 has four pages: no Back on the first, and no Next after three steps
                // to the last.
                Assert.False(prev.activeSelf);
                help.ClickNext();
                help.ClickNext();
                help.ClickNext();
                Assert.False(next.activeSelf);
                Assert.True(prev.activeSelf);
                Assert.Equal("help_45_jp", Play.Get<UnityEngine.UI.Image>(help, "detailImage").sprite.name);

                Window detail = Play.Get<Window>(help, "detailWindow");
                // Closed by hand so that only the call below can open it.
                detail.openFlag = false;
                help.CheckFirstOpenDetail(HelpWindow.DispPlace.Gacha);
                Assert.True(detail.openFlag);
                Assert.Equal("help_47_jp", Play.Get<UnityEngine.UI.Image>(help, "detailImage").sprite.name);
                detail.openFlag = false;
                // A second call for the same place opens nothing.
                help.CheckFirstOpenDetail(HelpWindow.DispPlace.Gacha);
                Assert.False(detail.openFlag);
            }
        }

        [Fact]
        public void BannerAndInterstitialShowOverTheAdNetwork()
        {
            using (var play = new Play())
            {
                play.Load("House");
                Engine.Wait(3.5f);
                Assert.Contains("[Log] AdNetwork: ad shown", play.Log);
                play.Log.Clear();

                var ad = Play.Find<AdLoading>();
                GameObject overlay = Play.Get<GameObject>(ad, "adloadingObject");
                // Shown without a load first, the interstitial does nothing.
                ad.ShowResultInterstitial();
                Engine.Wait(2f);
                Assert.DoesNotContain("[Log] AdNetwork: ad shown", play.Log);

                ad.LoadResultInterstitial();
                ad.ShowResultInterstitial();
                // The loading overlay covers the first second; by 2 s the ad is up and the overlay
                // is gone.
                Engine.Wait(1f);
                Assert.True(overlay.activeSelf);
                Engine.Wait(1f);
                Assert.Contains("[Log] AdNetwork: ad shown", play.Log);
                Assert.False(overlay.activeSelf);
            }
        }

        [Fact]
        public void CoinPurchaseTurnsDiamondsIntoCoinsAndShortDiamondsOpenTheDiamondShop()
        {
            using (var play = new Play())
            {
                play.Load("House");
                var shop = Play.Find<CoinShop>();
                shop.Open();
                CoinShop.Product product = CoinShop.ProductList[1];
                SaveData.Instance.diamond = Math.Max(product.price, 0);
                CoinShopNode[] nodes = Clones<CoinShopNode>();
                nodes[1].Click();
                shop.Buy();
                Assert.Equal(Math.Max(product.price, 0) - product.price, SaveData.Instance.diamond);
                Assert.Equal(product.volume, SaveData.Instance.coin);

                // One diamond short: the click opens the diamond shop list instead of buying.
                SaveData.Instance.diamond = product.price - 1;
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

                // Not yet paid, so the click credits nothing.
                node.Click();
                Engine.Frames(3);
                Assert.Equal(0, SaveData.Instance.diamond);

                // Marks the store product paid, so the next click completes and credits 55.
                StandardPurchasingModule.TestSetPaid(node.productDto.productId);
                node.Click();
                Engine.Frames(3);
                Assert.Equal(55, SaveData.Instance.diamond);
                Assert.True(Play.Get<Window>(shop, "resultWindow").openFlag);
            }
        }

        [Fact]
        public void SaleOpensOnceAtTheEndOfTheHouseChainAndItsSetIsBoughtUpToItsLimit()
        {
            using (var play = new Play())
            {
                play.Load("House");
                SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
                SaveData.Instance.SaveAllData();
                play.Load("House");
                Engine.Wait(1f);
                var bonus = Play.Find<LoginBonusWindow>();
                bonus.ClickEventButton();
                Engine.Frames(3);
                bonus.ClickCloseGet();
                Engine.Wait(2f);
                bonus.ClickNormalButton();
                Engine.Frames(3);
                bonus.ClickCloseGet();
                Engine.Wait(2f);
                // Closing the news list ends the House chain of event bonus, normal bonus and
                // news, and the sale window opens within the next second.
                Play.Get<Window>(Play.Find<NewsManager>(), "listWindow").openFlag = false;
                Engine.Wait(1f);
                var sale = Play.Find<SaleWindow>();
                Assert.True(Play.Get<Window>(sale, "window").openFlag);

                // The set costs 50 diamonds: with 40 the lack window opens and nothing is sent.
                SaveData.Instance.diamond = 40;
                SaveData.Instance.coin = 300;
                SaleSetNode set = Clones<SaleSetNode>()[0];
                set.Click();
                sale.ClickBuy();
                Assert.True(Play.Get<Window>(sale, "lackWindow").openFlag);
                Assert.DoesNotContain(play.Log, l => l.Contains("BuySale"));

                // 50 diamonds and 300 coins pay for the set and the single exactly, and together
                // they give 3 crosses and 1 hammer.
                SaveData.Instance.diamond = 50;
                sale.ClickBuy();
                Engine.Frames(3);
                Clones<SaleSingleNode>()[0].Click();
                sale.ClickBuy();
                Engine.Frames(3);
                Assert.Equal(0, SaveData.Instance.diamond);
                Assert.Equal(0, SaveData.Instance.coin);
                Assert.Equal(3, SaveData.Instance.puzzleCross);
                Assert.Equal(1, SaveData.Instance.puzzleHammer);

                // Its one purchase made, the set locks and the server refuses another.
                Assert.False(Play.Get<UnityEngine.UI.Button>(set, "button").interactable);
                SaveData.Instance.diamond = 50;
                set.Click();
                sale.ClickBuy();
                Engine.Frames(3);
                // Diamonds and crosses are unchanged, so the second purchase was refused.
                Assert.Equal(50, SaveData.Instance.diamond);
                Assert.Equal(3, SaveData.Instance.puzzleCross);

                // Shown once: back in House (the scene change saves) it stays shut.
                SceneChange.FadeInOut("House", true);
                Engine.Wait(4f);
                Assert.False(Play.Get<Window>(Play.Find<SaleWindow>(), "window").openFlag);
            }
        }

        [Fact]
        public void IOSBuyerGoesOnAfterTheStoreRestoresAndIsPaidOnceTheServerAcceptsTheReceipt()
        {
            using (var play = new Play())
            {
                IPurchase paid = null;
                int failures = 0;
                // Marked paid before the buyer is created, so the purchase it starts can succeed.
                StandardPurchasingModule.TestSetPaid("diamond_120");
                new JALNEDOR.Purchase4.iOS.Consumable.ProductBuyer("user-1", "diamond_120", p => paid = p, p => failures++);
                // Five frames for the store restore and the server's receipt check to call back.
                Engine.Frames(5);
                Assert.NotNull(paid);
                Assert.True(((PurchaseBase)paid).PurchaseJson.purchaseState);
                Assert.Equal(0, failures);
            }
        }
    }
}
