using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cat house: loading, visiting, stroking, the cat book, capacity, putting away, breeding,
    /// selling, dress-up and the main tutorial, driven through the House scene's own handlers.
    /// </summary>
    public class HouseTests
    {
        #region Jobs

        /// <summary>
        /// The saved wall (241) and floor (243) are put up before the cats are built.
        /// </summary>
        [Fact]
        public void HouseShowsTheSavedCatsAndFurnitureAndBackGoesToTitle()
        {
            using (var play = new Play(server: false))
            {
                House(play, () =>
                {
                    SaveData.Instance.UserCat.data[0].useFlag = (int)UseFlag.House;
                    SaveData.Instance.AddNewBuilding(13);
                    SaveData.Instance.AddNewBuilding(241);
                    SaveData.Instance.AddNewBuilding(243);
                    SaveData.Instance.UserBuilding.data.ForEach(b => b.useFlag = (int)UseFlag.House);
                });

                Assert.Equal(1, Play.Find<HouseCatManager>().userCat.catNo);
                // Some furniture holders carry no item, hence the null check.
                Assert.Contains(Object.FindObjectsOfType<FurnitureManager>(), f => f.useItem != null && f.useItem.itemNo == 13);
                Assert.Equal("building_243", Play.Get<SpriteRenderer>(Play.Find<CreateFurniture>(), "floorSpriteRenderer").sprite.name);
                Assert.DoesNotContain(play.Log, l => l.Contains("Exception"));

                // Escape acts as the back key; the wait covers the scene change.
                Input.PressKey(KeyCode.Escape);
                Engine.Wait(3f);
                Assert.Equal("Title", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void FloorDoubleTapCallsACatToThePoint()
        {
            using (var play = new Play(server: false))
            {
                House(play, () => SaveData.Instance.UserCat.data[0].useFlag = (int)UseFlag.House);
                var cat = Play.Find<HouseCatManager>();
                cat.transform.localPosition = new Vector3(-150f, -200f, 0f);
                Engine.Wait(4f);

                Vector2 floor = Camera.main.WorldToScreenPoint(Play.Find<EmptyCollision>().transform.position);
                // A sleeping, eating or playing cat does not come: tap again later, as a player would.
                float nearest = float.MaxValue;
                // The cat starts at (-150, -200), 250 from the origin, and must get within 5. Each
                // try is a double tap followed by 180 frames, with at most 8 tries.
                for (int tries = 0; tries < 8 && nearest >= 5f; tries++)
                {
                    Tap(floor);
                    Tap(floor);
                    for (int i = 0; i < 180; i++)
                    {
                        Engine.Frame();
                        nearest = Mathf.Min(nearest, new Vector2(cat.transform.localPosition.x, cat.transform.localPosition.y).magnitude);
                    }
                }
                Assert.True(nearest < 5f, "the cat came within " + nearest);
            }
        }

        [Fact]
        public void VisitShowsTheFriendsCatsAndFurnitureAndBackComesHome()
        {
            using (var play = new Play(server: false))
            {
                House(play, null);
                // The visit data is set before reloading, so the House is built from the friend's
                // lists rather than the save.
                FriendWindow.IsVisit = true;
                FriendWindow.houseJson = new FriendWindow.HouseJson
                {
                    name = "friend",
                    catList = new List<UserCatData> { new UserCatData { catNo = 7, useFlag = 0 } },
                    toyList = new List<UserBuildingData> { new UserBuildingData(13, 0, 0, 0) },
                    furnitureList = new List<UserBuildingData>(),
                    interiorList = new List<UserBuildingData>(),
                    dressList = new List<UserDressData>(),
                };
                play.Load("House");

                Assert.Equal(new[] { 7 }, Object.FindObjectsOfType<HouseCatManager>().Select(c => c.userCat.catNo));
                Assert.Contains(Object.FindObjectsOfType<FurnitureManager>(), f => f.useItem.itemNo == 13);

                Input.PressKey(KeyCode.Escape);
                Engine.Wait(3f);
                // Back from a visit clears the flag and reloads the player's own House, which has
                // no cats placed.
                Assert.False(FriendWindow.IsVisit);
                Assert.Equal("House", SceneManager.GetActiveScene().name);
                Assert.Empty(Object.FindObjectsOfType<HouseCatManager>());
            }
        }

        /// <summary>
        /// Letting go while charging gives 1, a swipe the arrow's way after a 2 s hold 3, another
        /// swipe 2; each stroke costs a life, and a new level opens the charm window.
        /// </summary>
        [Fact]
        public void StrokeGainsByHowTheSwipeEndsAndLevelsUp()
        {
            using (var play = new Play(server: false))
            {
                House(play, () => SaveData.Instance.UserCat.data[0].useFlag = (int)UseFlag.House);
                var cat = Play.Find<HouseCatManager>();
                // The gains are 7 + 1 = 8, which reaches Lv.2, then + 3 = 11 and + 2 = 13. Three
                // strokes cost three lives.
                cat.userCat.stroke = 7;
                int life = SaveData.Instance.life;

                Stroke(cat, 0f, false);
                Assert.Equal(8, cat.userCat.stroke);
                Assert.Equal(life - 1, SaveData.Instance.life);
                var charmUp = Play.Find<CatCharmUpWindow>();
                Assert.True(Play.Get<Window>(charmUp, "window").openFlag);
                Assert.Equal("Lv.2", Play.Get<Text>(charmUp, "levelText").text);

                Engine.Wait(2f);
                Stroke(cat, 2.5f, true);
                Assert.Equal(11, cat.userCat.stroke);
                Engine.Wait(2f);
                Stroke(cat, 2.5f, false);
                Assert.Equal(13, cat.userCat.stroke);
                Assert.Equal(life - 3, SaveData.Instance.life);
            }
        }

        [Fact]
        public void CatBookPlacesAndTakesBackACatAndAFullHouseOffersMoreRoom()
        {
            using (var play = new Play(server: false))
            {
                House(play, () => BuyManager.AddItem(BuyManager.Category.Cat, 2, 1));
                var book = Play.Find<CatVisualDictionaryWindow>();
                book.OpenAllList(false);
                UserCatData first = SaveData.Instance.UserCat.data[0];
                UserCatData second = SaveData.Instance.UserCat.data[1];

                // The list must be opened before its icons take clicks.
                book.ClickIdentityIcon(MstData.GetMstCat(1), first);
                Assert.Equal((int)UseFlag.House, first.useFlag);
                Assert.Equal(first, Play.Find<HouseCatManager>().userCat);

                book.ClickIdentityIcon(MstData.GetMstCat(2), second);
                Assert.Equal((int)UseFlag.Unused, second.useFlag);
                // Capacity is 1 and already used, so the second cat stays unused and the room
                // offer opens instead.
                Assert.True(Play.Get<Window>(Play.Find<CatLimitWindow>(), "selectWindow").openFlag);

                book.ClickIdentityIcon(MstData.GetMstCat(1), first);
                Assert.Equal((int)UseFlag.PutAway, first.useFlag);
                Assert.Empty(Object.FindObjectsOfType<HouseCatManager>());
                // Putting away is written to the saved cat data at once, with -1 as the stored
                // flag.
                Assert.Contains("\"useFlag\":-1", PlayerPrefs.GetString("SaveData.Cat"));
            }
        }

        /// <summary>
        /// The status window renames only to a name with something other than spaces; so does the
        /// naming window, which stays open otherwise.
        /// </summary>
        [Fact]
        public void StatusAndNamingWindowsKeepOnlyARealName()
        {
            using (var play = new Play(server: false))
            {
                House(play, null);
                UserCatData cat = SaveData.Instance.UserCat.data[0];
                var status = Play.Find<CatStatusWindow>();
                status.Open(MstData.GetMstCat(1), cat);
                Play.Get<InputField>(status, "nameInputField").text = "Tama";
                status.Close();
                Assert.Equal("Tama", cat.name);
                status.Open(MstData.GetMstCat(1), cat);
                // Spaces only, including a full-width one, count as no name.
                Play.Get<InputField>(status, "nameInputField").text = " 　";
                status.Close();
                Assert.Equal("Tama", cat.name);

                var naming = Play.Find<CatNameInputWindow>();
                naming.Open(cat);
                // An empty name keeps the naming window open.
                naming.Close();
                Assert.True(Play.Get<Window>(naming, "window").openFlag);
                Play.Get<InputField>(naming, "nameInputField").text = "Mike";
                naming.Close();
                Assert.Equal("Mike", cat.name);
                Assert.False(Play.Get<Window>(naming, "window").openFlag);
            }
        }

        /// <summary>
        /// Each step costs the price of the capacity it reaches (5 for 2 up to 120 for 10); at 10
        /// nothing more is sold, and short of diamonds nothing changes.
        /// </summary>
        [Fact]
        public void CapacityCostsThePriceOfTheNextStepUpToTen()
        {
            using (var play = new Play(server: false))
            {
                House(play, () => SaveData.Instance.diamond = 358);
                var limit = Play.Find<CatLimitWindow>();
                limit.Open();
                // These are the prices of steps 2 through 10, 355 in all. The 358 set in setup
                // leaves 3, too few for the studio step below, so that purchase must change
                // nothing.
                int[] prices = { 5, 10, 15, 20, 25, 30, 50, 80, 120 };
                for (int i = 0; i < prices.Length; i++)
                {
                    int before = SaveData.Instance.diamond;
                    limit.OpenConfirm();
                    limit.ClickBuy();
                    Assert.Equal(before - prices[i], SaveData.Instance.diamond);
                    Assert.Equal(i + 2, SaveData.Instance.catCapacityHouse);
                }
                // At 10 the text keeps showing the last step bought.
                Assert.Equal("9→10", Play.Get<Text>(limit, "capacityText").text);
                Assert.False(Play.Get<Button>(limit, "selectBuyButton").interactable);
                Assert.True(CatLimitWindow.GetLimitMax(true));

                // This switches the window to studio capacity, whose purchase fails for lack of
                // diamonds.
                limit.ToggleHouse(false);
                limit.ClickBuy();
                Assert.Equal(1, SaveData.Instance.catCapacityStudio);
                Assert.Equal(3, SaveData.Instance.diamond);
            }
        }

        /// <summary>
        /// Two cats breed for a day; skipping costs 5 diamonds per whole hour left, plus one; the kitten is
        /// a parent's kind, a baby for a week, then grows to the size chosen.
        /// </summary>
        [Fact]
        public void BreedingRunsADaySkipsForDiamondsAndTheKittenGrowsToTheChosenSize()
        {
            using (var play = new Play(server: false))
            {
                House(play, () =>
                {
                    BuyManager.AddItem(BuyManager.Category.Cat, 2, 1);
                    SaveData.Instance.diamond = 200;
                    SaveData.Instance.catCapacityHouse = 3;
                });
                var window = Play.Find<CouplingWindow>();
                window.Open();
                UserCatData[] parents = SaveData.Instance.UserCat.data.ToArray();
                window.ClickIdentityNode(MstData.GetMstCat(1), parents[0]);
                window.ClickIdentityNode(MstData.GetMstCat(2), parents[1]);
                window.ClickStart();
                window.ClickStartConfirm();
                Assert.All(parents, p => Assert.Equal((int)MainGameMode.Coupling, p.mix));
                Engine.Wait(1f);
                // One second into the 24-hour run; only the prefix is checked, so frame timing
                // cannot break it.
                Assert.StartsWith("23:59:5", Play.Get<Text>(window, "couplingTimeText").text);

                // Three hours left gives 3 + 1 = 4 charged hours at 5 diamonds each, so the skip
                // costs 20, and 200 − 20 leaves 180.
                parents[0].wait = parents[1].wait = 3 * 3600;
                window.ClickSkip();
                Assert.Equal("x20", Play.Get<Text>(window, "skipNeedDiamondText").text);
                window.ClickSkipConfirm();
                Assert.Equal(180, SaveData.Instance.diamond);
                Assert.All(parents, p => Assert.Equal(0, p.wait));

                Engine.Frame();
                window.ClickComplete();
                // Exactly one new cat must exist after completion.
                UserCatData baby = SaveData.Instance.UserCat.data.Except(parents).Single();
                Assert.Contains(baby.catNo, new[] { 1, 2 });
                Assert.Equal((int)MainGameMode.Baby, baby.mix);
                // This is 604800 seconds, one week. Precision 0 compares after rounding to whole
                // seconds.
                Assert.Equal(7 * 24 * 3600, baby.wait, 0);
                // Both parents leave the breeding state once the kitten is collected.
                Assert.All(parents, p => Assert.Equal((int)MainGameMode.Win, p.mix));

                window.CloseComplete();
                var naming = Play.Find<CatNameInputWindow>();
                Play.Get<InputField>(naming, "nameInputField").text = "Kit";
                naming.Close();
                Assert.Equal("Kit", baby.name);
                Assert.Equal((int)UseFlag.House, baby.useFlag);

                // Clearing the baby week makes the next click on the kitten offer the size choice.
                baby.wait = 0;
                var book = Play.Find<CatVisualDictionaryWindow>();
                book.ClickIdentityIcon(MstData.GetMstCat(baby.catNo), baby);
                var size = Play.Find<CatSizeWindow>();
                // With the large option off, the grown size is 1.
                Play.Get<Toggle>(size, "largeToggle").isOn = false;
                size.ClickSelect();
                size.ClickConfirm();
                Assert.Equal(1, baby.size);
                Assert.Equal((int)MainGameMode.Win, baby.mix);
            }
        }

        /// <summary>
        /// A kitten named in a full house is placed once a cat is put away. An 11th copy of a kind
        /// opens the sale: selling the kitten ends there, selling another copy goes on to naming.
        /// </summary>
        [Fact]
        public void AKittenTakesThePutAwayCatsPlaceAndASaleOfAnotherCopyGoesOnToNaming()
        {
            using (var play = new Play(server: false))
            {
                House(play, () =>
                {
                    BuyManager.AddItem(BuyManager.Category.Cat, 2, 9);
                    SaveData.Instance.UserCat.data[0].useFlag = (int)UseFlag.House;
                });
                var window = Play.Find<CouplingWindow>();
                var naming = Play.Find<CatNameInputWindow>();
                var sale = Play.Find<CatSaleWindow>();
                List<UserCatData> cats = SaveData.Instance.UserCat.data;
                System.Func<UserCatData> breed = () =>
                {
                    // The pair is marked as breeding directly, so the timer is skipped. The
                    // newborn is taken as the last entry, which assumes it is appended.
                    cats[1].mix = cats[2].mix = (int)MainGameMode.Coupling;
                    window.ClickComplete();
                    window.CloseComplete();
                    return cats.Last();
                };

                UserCatData kitten = breed();
                Play.Get<InputField>(naming, "nameInputField").text = "Momo";
                naming.Close();
                var putAway = Play.Find<CatPutAwayWindow>();
                // The house holds one cat, so the named kitten waits until cats[0] is put away and
                // then takes its place.
                putAway.ClickNode(cats[0]);
                putAway.Click();
                Assert.Equal(((int)UseFlag.PutAway, (int)UseFlag.House), (cats[0].useFlag, kitten.useFlag));
                Assert.Equal(kitten, Object.FindObjectsOfType<HouseCatManager>().Single().userCat);

                foreach (bool other in new[] { false, true })
                {
                    kitten = breed();
                    // The nine bought copies of kind 2 plus the first kitten make 10. Each breed
                    // in this loop makes the 11th, and each sale brings the count back to 10.
                    Assert.Equal(11, SaveData.Instance.GetUserCatDataFromCatNo(2).Count);
                    sale.ClickNode(other ? cats[3] : kitten);
                    sale.ClickSelect();
                    sale.ClickExecute();
                    Assert.Equal(other, Play.Get<Window>(naming, "window").openFlag);
                }
                // After the last round, the naming window holds the kitten from the round that
                // sold another copy.
                Assert.Equal(kitten, Play.Get<UserCatData>(naming, "userCat"));
            }
        }

        /// <summary>
        /// With a mutation cat in the master rows, the breeding window shows it once, and 5 in
        /// 100 kittens are that cat.
        /// </summary>
        [Fact]
        public void TheMutationCatIsAnnouncedOnceAndBornFiveTimesInAHundred()
        {
            using (var play = new Play(server: false))
            {
                House(play, () => BuyManager.AddItem(BuyManager.Category.Cat, 2, 1));
                MstCat mutation = MstData.GetMstCat(51);
                mutation.mutation = 1;
                try
                {
                    var window = Play.Find<CouplingWindow>();
                    window.Open();
                    Assert.Equal(51, SaveData.Instance.newMutationId);
                    Assert.True(Play.Get<Window>(window, "mutationWindow").openFlag);

                    int mutants = 0;
                    UserCatData[] parents = SaveData.Instance.UserCat.data.ToArray();
                    for (int i = 0; i < 400; i++)
                    {
                        foreach (UserCatData parent in parents)
                        {
                            // Setting the pairing state directly skips the day-long timer, so
                            // ClickComplete sees a finished pair every round.
                            parent.mix = (int)MainGameMode.Coupling;
                            parent.wait = 0;
                        }
                        window.ClickComplete();
                        UserCatData baby = SaveData.Instance.UserCat.data.Except(parents).Single();
                        mutants += baby.catNo == 51 ? 1 : 0;
                        // Removing the kitten keeps exactly one new cat per round for Single
                        // above, and keeps the house count from growing.
                        SaveData.Instance.UserCat.data.Remove(baby);
                    }
                    // At 5 in 100, 400 births average 20 mutants. The spread of roughly 4 either
                    // way makes 5 to 40 a wide band for a random outcome.
                    Assert.InRange(mutants, 5, 40);
                }
                finally
                {
                    // The master row outlives this test, so the flag is put back even when an
                    // assertion above fails.
                    mutation.mutation = 0;
                }
            }
        }

        /// <summary>
        /// Eleven cats of a kind make the House's opening windows offer a sale (after the login
        /// bonus): the sold cat is retired for a diamond.
        /// </summary>
        [Fact]
        public void ASurplusCatIsOfferedForSaleAndSoldForADiamond()
        {
            using (var play = new Play())
            {
                House(play, () => BuyManager.AddItem(BuyManager.Category.Cat, 3, 11));
                Engine.Wait(2f);
                var bonus = Play.Find<LoginBonusWindow>();
                // The normal and event login bonus windows may each open, in either order; the
                // sale list opens after they close.
                for (int i = 0; i < 4; i++)
                {
                    if (Play.Get<Window>(bonus, "normalWindow").openFlag || Play.Get<Window>(bonus, "eventWindow").openFlag)
                    {
                        if (Play.Get<Window>(bonus, "normalWindow").openFlag)
                        {
                            bonus.ClickNormalButton();
                        }
                        else
                        {
                            bonus.ClickEventButton();
                        }
                        Engine.Wait(1f);
                        bonus.ClickCloseGet();
                        Engine.Wait(2f);
                    }
                }
                var sale = Play.Find<CatSaleWindow>();
                Assert.True(Play.Get<Window>(sale, "listWindow").openFlag);
                int diamond = SaveData.Instance.diamond;

                // This is any one of the 11 copies. A relinquished cat no longer counts, so 10
                // remain.
                UserCatData sold = SaveData.Instance.GetUserCatDataFromCatNo(3)[4];
                sale.ClickNode(sold);
                sale.ClickSelect();
                sale.ClickExecute();
                Assert.Equal((int)UseFlag.Relinquish, sold.useFlag);
                Assert.Equal(diamond + 1, SaveData.Instance.diamond);
                Assert.Equal(10, SaveData.Instance.GetUserCatDataFromCatNo(3).Count);
            }
        }

        /// <summary>
        /// Equipping takes a free copy and dresses the placed cat; with every copy worn, the
        /// swap list takes it from its wearer.
        /// </summary>
        [Fact]
        public void DressUpWearsAFreeCopyOrTakesItFromAnotherCat()
        {
            using (var play = new Play())
            {
                House(play, () =>
                {
                    BuyManager.AddItem(BuyManager.Category.Cat, 1, 1);
                    BuyManager.AddItem(BuyManager.Category.Dress, 5, 1);
                    SaveData.Instance.UserCat.data[0].useFlag = (int)UseFlag.House;
                });
                UserCatData first = SaveData.Instance.UserCat.data[0];
                UserCatData second = SaveData.Instance.UserCat.data[1];
                UserDressData dress = SaveData.Instance.UserDress.data[0];
                var window = Play.Find<DressUpWindow>();
                window.Open();
                window.ClickTypeIcon(MstData.GetMstCat(1));
                window.ClickIdentityNode(MstData.GetMstCat(1), first);
                Object.FindObjectsOfType<DressTypeNode>().First(n => Play.Get<MstDress>(n, "mstDress").id == 5).Click();
                window.ClickEquip();
                Assert.Equal(5, first.effectId);
                // The dress now belongs to cat kind 1, identity 0, and is in use (flag 0).
                Assert.Equal((1, 0, 0), (dress.catNo, dress.catIdentity, dress.useFlag));
                Engine.Wait(1f);
                // The dress object is built under the cat a moment after equipping.
                Assert.Contains(Play.Find<HouseCatManager>().GetComponentsInChildren<Transform>(false), t => t.name.StartsWith("DressUp_5"));

                window.ClickIdentityNode(MstData.GetMstCat(1), second);
                window.ClickEquip();
                // No dress is picked for the second cat, so equipping opens no swap list.
                Assert.False(Play.Get<Window>(window, "changeWindow").openFlag);
                Object.FindObjectsOfType<DressTypeNode>().First(n => Play.Get<MstDress>(n, "mstDress").id == 5).Click();
                window.ClickEquip();
                Assert.True(Play.Get<Window>(window, "changeWindow").openFlag);
                // Choosing the first cat as the giver moves the dress to the second, identity 1.
                Object.FindObjectsOfType<CatPutAwayNode>().First(n => n.userCat == first).Click();
                window.ClickChangeExecute();
                Assert.Equal((0, 5), (first.effectId, second.effectId));
                Assert.Equal(1, dress.catIdentity);

                window.ClickRemove();
                // Removing frees the dress (flag -1) and clears the wearer's effect.
                Assert.Equal((0, -1), (second.effectId, dress.useFlag));
            }
        }

        /// <summary>
        /// A new save runs the tutorial: name, first cat, stroke, then the footer to the stage map,
        /// stage 1 from the ready window with its forced swap, the result's drop (a second cat) and
        /// back to the House, a free second room, the dropped cat, the movie and the end, which
        /// starts the House's own windows.
        /// </summary>
        [Fact]
        public void MainTutorialRunsFromANewSaveToItsEnd()
        {
            using (var play = new Play())
            {
                // A new save goes through asset loading before the House.
                play.Load("AssetLoad");
                Engine.Wait(10f);
                play.Load("House");
                var tutorial = Play.Find<MainTutorial>();
                var intro = Play.Find<MainTutorialWindow>();
                // The book list cannot scroll during the tutorial; it is enabled again at the end.
                Assert.False(Play.Get<ScrollRect>(Play.Find<CatVisualDictionaryWindow>(), "listScroll").enabled);
                intro.CloseStart();
                Engine.Wait(1f);
                intro.CloseInput();
                Engine.Wait(1f);
                Assert.NotEmpty(SaveData.Instance.userName);
                tutorial.NextPhase();
                var book = Play.Find<CatVisualDictionaryWindow>();
                book.OpenAllList(false);
                book.ClickTypeIcon(MstData.GetMstCat(1));
                book.ClickIdentityIcon(MstData.GetMstCat(1), SaveData.Instance.UserCat.data[0]);
                book.CloseTypeWindow();
                book.CloseAllListWindow();
                tutorial.NextPhase();
                Assert.Equal((int)MainTutorial.Phase.StrokeCat, SaveData.Instance.mainTutorial);
                Stroke(Play.Find<HouseCatManager>(), 2.5f, false);
                Assert.Equal(3, SaveData.Instance.UserCat.data[0].stroke);
                tutorial.NextPhase();
                Assert.Equal((int)MainTutorial.Phase.GoPuzzle, SaveData.Instance.mainTutorial);

                Play.Find<CommonFooter>().ClickSceneChange("PuzzleSelect");
                Engine.Wait(3f);
                Assert.Equal((int)MainTutorial.Phase.OpenPuzzleHelp, SaveData.Instance.mainTutorial);
                Object.FindObjectsOfType<PuzzleSelectStageNode>().Single(n => n.stageNo == 1).Click();
                Assert.Equal((int)MainTutorial.Phase.GoPuzzleStage, SaveData.Instance.mainTutorial);
                Play.Find<PuzzleSelectReadyWindow>().ClickPlay();
                Engine.Wait(3f);
                Assert.Equal((int)MainTutorial.Phase.StartPuzzle, SaveData.Instance.mainTutorial);
                Engine.Wait(1f);
                // This is the tutorial's forced swap of the two hint blocks.
                Player.Commands.Run(new System.IO.StringReader("drag BlockManager.hintBlockA BlockManager.hintBlockB"));
                // Polls for up to 60 seconds, 600 waits of 0.1 s, for the stage to end and the
                // drop to show.
                for (int i = 0; i < 600 && SaveData.Instance.mainTutorial != (int)MainTutorial.Phase.OpenPuzzleDrop; i++)
                {
                    Engine.Wait(0.1f);
                }
                Assert.Equal((int)MainTutorial.Phase.OpenPuzzleDrop, SaveData.Instance.mainTutorial);
                // The stage drop is the second cat, kind 4.
                Assert.Equal(4, SaveData.Instance.UserCat.data[1].catNo);
                var result = Play.Find<ResultWindow>();
                result.CloseDrop();
                result.ClickNext();
                Engine.Wait(3f);
                Assert.Equal("House", SceneManager.GetActiveScene().name);
                Assert.Equal((int)MainTutorial.Phase.IntoHouse, SaveData.Instance.mainTutorial);
                tutorial = Play.Find<MainTutorial>();
                book = Play.Find<CatVisualDictionaryWindow>();
                var limit = Play.Find<CatLimitWindow>();
                tutorial.NextPhase();
                book.OpenAllList(false);
                book.OpenLimitWindow();
                int diamond = SaveData.Instance.diamond;
                limit.OpenConfirm();
                limit.ClickBuy();
                limit.CloseResult();
                // The tutorial's second room is free: capacity 2 with diamonds unchanged.
                Assert.Equal((2, diamond), (SaveData.Instance.catCapacityHouse, SaveData.Instance.diamond));
                book.ClickTypeIcon(MstData.GetMstCat(4));
                book.ClickIdentityIcon(MstData.GetMstCat(4), SaveData.Instance.UserCat.data[1]);
                book.CloseTypeWindow();
                book.CloseAllListWindow();
                tutorial.NextPhase();
                Engine.Wait(2f);
                Play.Find<GetWindow>().Close();
                tutorial.NextPhase();

                Assert.True(MainTutorial.IsEnd);
                Assert.Equal(2, Object.FindObjectsOfType<HouseCatManager>().Length);
                // The end of the tutorial re-enables scrolling in the book.
                Assert.True(Play.Get<ScrollRect>(book, "listScroll").enabled);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The House of a save past the tutorials, changed by `setup` (run on the first load's
        /// data, then saved) and loaded again.
        /// </summary>
        private static void House(Play play, System.Action setup)
        {
            // The first load creates the save. The tutorials are then marked finished so that none
            // starts on the reload.
            play.Load("House");
            SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
            SaveData.Instance.studioTutorial = (int)StudioTutorial.Phase.Finish;
            SaveData.Instance.contestTutorial = (int)ContestTutorial.Phase.Finish;
            if (setup != null)
            {
                setup();
            }
            // The reload reads the save, so setup's changes must be written first.
            SaveData.Instance.SaveAllData();
            play.Load("House");
        }

        /// <summary>
        /// A finger on the cat for `hold` seconds, then (after a full charge) a 150 pixel swipe the
        /// arrow's way or the opposite way, and up.
        /// </summary>
        private static void Stroke(HouseCatManager cat, float hold, bool rightWay)
        {
            Vector2 start = Camera.main.WorldToScreenPoint(cat.transform.position);
            Touch(start, TouchPhase.Began);
            // Frames are fed on unscaled time, so a changed time scale does not shorten the hold.
            for (float until = Time.unscaledTime + hold; Time.unscaledTime < until;)
            {
                Touch(start, TouchPhase.Stationary);
            }
            Vector2 end = start;
            // With no hold the finger lifts while the gauge is still charging, so no swipe is
            // made.
            if (hold > 0f)
            {
                var direction = Play.Get<CatStrokeGauge.Direction>(Play.Find<CatStrokeGauge>(), "direction");
                // This is indexed by the gauge's Direction value, so the order must follow that
                // enum: up, left, down, right.
                Vector2[] ways = { new Vector2(0f, 1f), new Vector2(-1f, 0f), new Vector2(0f, -1f), new Vector2(1f, 0f) };
                // A negative length swipes against the arrow, which earns the smaller gain.
                end = start + ways[(int)direction] * (rightWay ? 150f : -150f);
                Touch(end, TouchPhase.Moved);
            }
            Touch(end, TouchPhase.Ended);
            // This extra frame lets the stroke result be applied before the caller asserts on it.
            Engine.Frame();
        }

        private static void Tap(Vector2 position)
        {
            Touch(position, TouchPhase.Began);
            Touch(position, TouchPhase.Ended);
            Engine.Frame();
        }

        private static void Touch(Vector2 position, TouchPhase phase)
        {
            // Each call sets a single touch and advances one frame, so the scene sees each phase
            // in its own frame.
            Input.SetTouches(new Touch { position = position, phase = phase });
            Engine.Frame();
        }

        #endregion
    }
}
