using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StudioTests
    {
        /// <summary>
        /// Owned copies as a purchase gives them, placed where asked, saved before the scene loads.
        /// </summary>
        private static void Own(Play play, params (int itemNo, UseFlag useFlag)[] buildings)
        {
            // Items are bought on the title scene, so the house scene picks them up from the save
            // when it loads.
            play.Load("Title");
            foreach (var building in buildings)
            {
                BuyManager.AddItem(BuyManager.Category.Building, building.itemNo, 1);
                // This relies on AddItem appending, so that Last() is the copy just bought and not
                // an older one with the same itemNo.
                SaveData.Instance.UserBuilding.data.Last().useFlag = (int)building.useFlag;
            }
            SaveData.Instance.SaveAllData();
        }

        private static UserBuildingData Saved(int itemNo)
        {
            // Only what has reached PlayerPrefs counts here. Each check therefore needs a save to
            // have run first, which is why SaveBuildingData is called explicitly further down.
            UserBuilding saved = JsonUtility.FromJson<UserBuilding>(PlayerPrefs.GetString("SaveData.Building"));
            return saved.data.Find(b => b.itemNo == itemNo);
        }

        private static T[] Live<T>() where T : Component
        {
            // Only spawned copies end in "(Clone)". The templates already in the scene are
            // skipped, so Single does not see duplicates.
            return Object.FindObjectsOfType<T>().Where(c => c.name.EndsWith("(Clone)")).ToArray();
        }

        private static void Touch(StationaryMove piece, Vector2 screen)
        {
            piece.gameObject.SendMessage("TouchEventDown");
            Input.SetTouches(new Touch { position = screen, phase = TouchPhase.Moved });
            Engine.Frame();
            // Clearing the touches and running one more frame lets the release be handled, which
            // ends the drag at the given point.
            Input.SetTouches();
            Engine.Frame();
        }

        [Fact]
        public void FurnitureFromStorageIsPlacedFlippedMovedBoxedAndTheWallChanged()
        {
            using (var play = new Play())
            {
                // 49: furniture that may be flipped and plays "tap"; 241 and 242: walls.
                Own(play, (49, UseFlag.Unused), (241, UseFlag.House), (242, UseFlag.Unused));
                play.Load("House");
                var storage = Play.Find<StorageWindow>();
                var select = Play.Find<SelectBuilding>();

                storage.Open();
                Live<StorageNode>().Single(n => Play.Get<MstBuilding>(n, "mstBuilding").id == 49).ClickNode();
                StationaryMove piece = StationaryMove.NowStationaryMove;
                Assert.NotNull(piece);
                // Every tile is shown while a piece taken from storage is held.
                Assert.True(Play.Get<System.Collections.Generic.List<SpriteRenderer>>(piece, "tileList").All(t => t.gameObject.activeSelf));
                // One flip before finishing is saved as r = 1.
                select.BuildingReverse();
                select.BuildingMoveFinish();
                Assert.True(StationaryMove.NowStationaryMove == null);
                Assert.Equal((int)UseFlag.House, Saved(49).useFlag);
                Assert.Equal(1, Saved(49).r);

                piece.gameObject.SendMessage("TouchEventDown");
                // Holding the piece for 40 stationary frames picks it up again after it was set
                // down. The Assert.Same below checks that it is the same piece.
                for (int i = 0; i < 40; i++)
                {
                    piece.gameObject.SendMessage("TouchEventStationary");
                    Engine.Frame();
                }
                Assert.Same(piece, StationaryMove.NowStationaryMove);
                Touch(piece, new Vector2(720, 1280));
                Vector3 moved = piece.transform.localPosition;
                select.BuildingMoveFinish();
                Assert.True(Saved(49).x > 0 && Saved(49).y > 0);
                // Saved positions are whole numbers, so they are compared with the rounded local
                // position.
                Assert.Equal(Mathf.RoundToInt(moved.x), Saved(49).x);
                Assert.Equal(Mathf.RoundToInt(moved.y), Saved(49).y);

                // The piece is set stationary first, so BuildingBox acts on a piece that is not
                // being moved.
                piece.SetStationary();
                select.BuildingBox();
                Engine.Frame();
                Assert.Equal((int)UseFlag.Unused, Saved(49).useFlag);
                Assert.DoesNotContain(Object.FindObjectsOfType<FurnitureManager>(), f => f.useItem != null && f.useItem.itemNo == 49);

                storage.Open();
                Live<StorageNode>().Single(n => Play.Get<MstBuilding>(n, "mstBuilding").id == 242).ClickNode();
                Play.Find<SelectBack>().ClickFinish();
                // Picking wall 242 sets the wall in use, 241, back to Unused, so at most one wall
                // is in the house at a time.
                SaveData.Instance.SaveBuildingData();
                Assert.Equal((int)UseFlag.Unused, Saved(241).useFlag);
                Assert.Equal((int)UseFlag.House, Saved(242).useFlag);
            }
        }

        [Fact]
        public void FurnitureStaysInsideTheWallsOffOtherPiecesAndWithinTheRoomCapacity()
        {
            using (var play = new Play())
            {
                Own(play, (49, UseFlag.House), (50, UseFlag.Unused), (241, UseFlag.House), (242, UseFlag.Unused));
                // Piece 49 already stands in the house, so a capacity of 1 leaves the room full. A
                // second save is needed because Own saved the default capacity.
                SaveData.Instance.furnitureCapacityHouse = 1;
                SaveData.Instance.SaveAllData();
                play.Load("House");

                // The room is full: no more furniture comes out of storage, a wall still does.
                var storage = Play.Find<StorageWindow>();
                storage.Open();
                Live<StorageNode>().Single(n => Play.Get<MstBuilding>(n, "mstBuilding").id == 50).ClickNode();
                Assert.True(StationaryMove.NowStationaryMove == null);
                Assert.True(Play.Get<Window>(storage, "limitWindow").openFlag);
                Live<StorageNode>().Single(n => Play.Get<MstBuilding>(n, "mstBuilding").id == 242).ClickNode();
                Assert.True(CreateFurniture.IsChangingBack);
                Play.Find<SelectBack>().ClickCancel();

                var piece = Object.FindObjectsOfType<FurnitureManager>().Single(f => f.useItem != null).stationaryMove;
                piece.SetStationary();
                Touch(piece, new Vector2(-100000, 100000));
                // A drag far past the top-left corner is clamped to the wall. The clamp is the
                // wall edge moved inward by half the piece's size, plus WallYTopGap at the top.
                Assert.Equal(-StationaryMove.WallX + Play.Get<float>(piece, "scaleHalf"), piece.transform.localPosition.x);
                Assert.Equal(StationaryMove.WallY - Play.Get<float>(piece, "scaleHalf") - piece.WallYTopGap, piece.transform.localPosition.y);

                // Calling OnCollisionEnter2D with null marks the piece as overlapping another.
                // While that lasts, the move cannot be finished, and the piece stays held.
                piece.OnCollisionEnter2D(null);
                Play.Find<SelectBuilding>().BuildingMoveFinish();
                Assert.Same(piece, StationaryMove.NowStationaryMove);
                piece.OnCollisionExit2D(null);
                Play.Find<SelectBuilding>().BuildingMoveFinish();
                Assert.True(StationaryMove.NowStationaryMove == null);
                Assert.Equal(Mathf.RoundToInt(piece.transform.localPosition.y), Saved(49).y);
            }
        }

        [Fact]
        public void ToyPolishAddsTheMaterialsToTheBaseToyAndUsesThemUp()
        {
            using (var play = new Play())
            {
                // Base toy 1 (element 1); materials 3 (rarity 3, element 1: +6) and 9 (rarity 3, element 3: +5).
                Own(play, (1, UseFlag.House), (3, UseFlag.Unused), (9, UseFlag.Unused));
                play.Load("House");
                var window = Play.Find<ToyPolishWindow>();
                window.Open();
                Live<ToyPolishNode>().Single(n => n.mstBuilding.id == 1).ClickSelectBase();
                ToyPolishNode[] materials = Live<ToyPolishNode>().Where(n => n.name.StartsWith("materialNodeBase")).ToArray();
                Assert.Equal(new[] { 3, 9 }, materials.Select(n => n.mstBuilding.id).OrderBy(id => id));
                foreach (ToyPolishNode node in materials)
                {
                    node.ClickSelectMaterial();
                }
                // The label shows the base before and after: 90 + 6 + 5 = 101. The save below
                // holds only the added 11, so charm is stored as the amount gained by polishing.
                Assert.Equal("90→101", Play.Get<Text>(window, "charmText").text);
                window.ClickPolish();

                Assert.Equal(11, Saved(1).charm);
                Assert.Equal((int)UseFlag.Relinquish, Saved(3).useFlag);
                Assert.Equal((int)UseFlag.Relinquish, Saved(9).useFlag);
            }
        }

        [Fact]
        public void ToyPolishStopsAtTheCharmCap()
        {
            using (var play = new Play())
            {
                Own(play, (1, UseFlag.Unused), (3, UseFlag.Unused), (9, UseFlag.Unused));
                // The charm is set after Own has saved, so it has to be saved again before the
                // scene loads, or the house would read the old value.
                SaveData.Instance.UserBuilding.data.Find(b => b.itemNo == 1).charm = 46;
                SaveData.Instance.SaveAllData();
                play.Load("House");
                var window = Play.Find<ToyPolishWindow>();
                window.Open();
                Live<ToyPolishNode>().Single(n => n.mstBuilding.id == 1).ClickSelectBase();
                ToyPolishNode[] materials = Live<ToyPolishNode>().Where(n => n.name.StartsWith("materialNodeBase")).OrderBy(n => n.mstBuilding.id).ToArray();
                // Materials are sorted by id, so material 3 (+6) goes first. With 46 already
                // stored, it brings the charm to the cap, and material 9 is then refused and left
                // Unused.
                materials[0].ClickSelectMaterial();
                materials[1].ClickSelectMaterial();
                Assert.True(materials[0].isSelect);
                Assert.False(materials[1].isSelect);
                window.ClickPolish();

                Assert.Equal(MstData.MaxCharm, Saved(1).charm);
                Assert.Equal((int)UseFlag.Unused, Saved(9).useFlag);

                // A toy at the cap is not taken as a base.
                window.Open();
                Live<ToyPolishNode>().Single(n => n.mstBuilding.id == 1 && n.name.StartsWith("baseNodeBase")).ClickSelectBase();
                Assert.DoesNotContain(Live<ToyPolishNode>(), n => n.name.StartsWith("materialNodeBase") && n.mstBuilding.id == 9 && n.isSelect);
            }
        }

        [Fact]
        public void CollectionBookListsEachCategoryByType()
        {
            using (var play = new Play())
            {
                play.Load("House");
                var window = Play.Find<CollectionWindow>();
                window.Open();
                int[] toys = Live<CollectionNode>().Where(n => n.gameObject.activeSelf).Select(n => Play.Get<MstBuilding>(n, "mstBuilding").id).ToArray();
                Assert.NotEmpty(toys);
                Assert.All(toys, id => Assert.True(MstData.GetMstBuilding(id).category == 1 && MstData.GetMstBuilding(id).type == 1));

                window.ClickCategory(2);
                int[] walls = Live<CollectionNode>().Where(n => n.gameObject.activeSelf).Select(n => Play.Get<MstBuilding>(n, "mstBuilding").id).ToArray();
                Assert.Contains(241, walls);
                // The second category lists every owned or unowned type-1 building with category 3
                // or higher, walls included.
                Assert.All(walls, id => Assert.True(MstData.GetMstBuilding(id).category >= 3 && MstData.GetMstBuilding(id).type == 1));
            }
        }

        [Fact]
        public void LimitedCatIsBoughtOnceForPadPoints()
        {
            using (var play = new Play())
            {
                play.Load("House");
                var window = Play.Find<LimitedCatWindow>();
                Assert.True(Play.Get<Button>(window, "headerButton").interactable);
                int padPoint = SaveData.Instance.padPoint;
                window.Open();
                window.ClickBuy();
                Engine.Frames(3);

                // The limited cat costs 30 pad points and can be bought only once.
                Assert.Equal(padPoint - 30, SaveData.Instance.padPoint);
                Assert.Equal(1, SaveData.Instance.GetCatPossesionNum(2));
                Assert.False(Play.Get<Button>(window, "headerButton").interactable);

                // After a reload the header button stays off, so the one-time purchase is taken
                // from the save.
                play.Load("House");
                Assert.False(Play.Get<Button>(Play.Find<LimitedCatWindow>(), "headerButton").interactable);
            }
        }

        [Fact]
        public void LimitedCatIsNotAskedForWithoutEnoughPadPoints()
        {
            using (var play = new Play())
            {
                play.Load("House");
                // This is one point short of the 30 needed, so nothing is spent and the lack
                // window opens.
                SaveData.Instance.padPoint = 29;
                var window = Play.Find<LimitedCatWindow>();
                window.Open();
                window.ClickBuy();
                Engine.Frames(3);

                Assert.Equal(29, SaveData.Instance.padPoint);
                Assert.Equal(0, SaveData.Instance.GetCatPossesionNum(2));
                Assert.True(Play.Get<Window>(Play.Get<LackWindow>(window, "lackWindow"), "window").openFlag);
            }
        }

        [Fact]
        public void StudioPhotoIsSavedShownInTheAlbumAndShared()
        {
            using (var play = new Play())
            {
                play.Load("Studio");
                var studio = Play.Find<StudioScreenShotManager>();
                studio.ClickCaptureMode();
                studio.ClickCapture();
                // The capture completes over time, so the test waits before confirming.
                Engine.Wait(0.5f);
                studio.ClickOK();
                Engine.Frames(3);

                string[] files = Directory.GetFiles(Path.Combine(play.DataFolder, "ScreenShot"));
                Assert.Single(files);
                Assert.Equal(1, SaveData.Instance.totalCaptureCount);
                Assert.Equal(1, SaveData.Instance.captureStudioCount);

                studio.OpenAlbum();
                AlbumNode node = Live<AlbumNode>().Single(n => n.gameObject.activeSelf);
                // The capture is as wide as the screen.
                Assert.Equal(Screen.width, Play.Get<RawImage>(node, "image").texture.width);
                node.Click();
                int padPoint = SaveData.Instance.padPoint;
                studio.ClickAlbumShareButton();
                Play.Get<Window>(Play.Find<ShareResultWindow>(), "resultWindow").openFlag = false;
                Engine.Wait(1f);

                string tweet = Directory.GetFiles(Path.Combine(play.DataFolder, "twitter"), "*.png").Single();
                // The shared image is the same bytes as the saved screenshot.
                Assert.Equal(File.ReadAllBytes(files[0]), File.ReadAllBytes(tweet));
                Assert.Equal(1, SaveData.Instance.shareAlbumRewardCount);
                // The first album share gives 3 pad points.
                Assert.Equal(padPoint + 3, SaveData.Instance.padPoint);

                node.ClickDelete();
                // Deleting takes a click on the node and then the confirm on the studio.
                studio.ClickDelete();
                Assert.Empty(Directory.GetFiles(Path.Combine(play.DataFolder, "ScreenShot")));
            }
        }

        [Fact]
        public void StudioTutorialPlacesTheMongrelTakesAPhotoAndEnds()
        {
            using (var play = new Play())
            {
                play.Load("Title");
                // The studio tutorial starts only once the main tutorial is finished.
                SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
                SaveData.Instance.SaveAllData();
                play.Load("Studio");
                var tutorial = Play.Find<StudioTutorial>();
                var book = Play.Find<CatVisualDictionaryWindow>();
                var studio = Play.Find<StudioScreenShotManager>();
                Assert.True(StudioTutorial.IsTutorial);

                tutorial.NextPhase();
                book.OpenAllList(false);
                Live<CatTypeNode>().First(n => n.gameObject.activeSelf).Click();
                Live<CatIdentityNode>().First(n => n.gameObject.activeSelf).Click();
                // The cat picked first from the book is marked as used in the studio.
                Assert.Equal((int)UseFlag.Studio, SaveData.Instance.GetUserCatDataFromTypeSort(1, 0).useFlag);
                book.CloseTypeWindow();
                book.CloseAllListWindow();
                Assert.Equal((int)StudioTutorial.Phase.CaptureReady, SaveData.Instance.studioTutorial);

                studio.ClickCaptureMode();
                studio.ClickCapture();
                Engine.Wait(0.5f);
                int padPoint = SaveData.Instance.padPoint;
                tutorial.NextPhase();
                Assert.Equal((int)StudioTutorial.Phase.SaveImage, SaveData.Instance.studioTutorial);
                // Taking the tutorial photo gives 3 pad points.
                Assert.Equal(padPoint + 3, SaveData.Instance.padPoint);
                studio.ClickOK();
                Engine.Frames(3);
                studio.OpenAlbum();
                tutorial.NextPhase();
                tutorial.NextPhase();
                Assert.True(StudioTutorial.IsEnd);
            }
        }

        [Fact]
        public void CameraModeShowsTheFeedBehindTheRoomUntilTheShotIsTaken()
        {
            using (var play = new Play())
            {
                play.Load("Studio");
                var studio = Play.Find<StudioScreenShotManager>();
                studio.ClickChageCameraMode();
                Engine.Frames(2);
                var quad = Play.Get<GameObject>(studio, "cameraQuad");
                Assert.False(Play.Get<GameObject>(studio, "wall").activeSelf);
                Assert.True(quad.activeSelf);
                Assert.IsType<WebCamTexture>(quad.GetComponent<Renderer>().material.mainTexture);
                // Sorting order -500 keeps the camera feed drawn behind the room.
                Assert.Equal(-500, quad.GetComponent<Renderer>().sortingOrder);

                studio.ClickCapture();
                Engine.Wait(0.5f);
                Assert.True(Play.Get<GameObject>(studio, "wall").activeSelf);
                Assert.False(quad.activeSelf);
            }
        }

        [Fact]
        public void HouseMenuOpensItsWindowsAndTheFooterMovesBetweenHouseAndStudio()
        {
            using (var play = new Play())
            {
                play.Load("House");
                var menu = Play.Find<HouseMenuWindow>();
                menu.ClickCatWindow();
                Assert.True(Play.Get<Window>(Play.Find<CatVisualDictionaryWindow>(), "allListWindow").openFlag);
                menu.ClickToyPolishWindow();
                Assert.True(Play.Get<Window>(Play.Find<ToyPolishWindow>(), "baseWindow").openFlag);

                Play.Find<CommonFooter>().ClickSceneChange("Studio");
                // The footer changes scene over time, so the wait lets the new scene become
                // active.
                Engine.Wait(3f);
                Assert.Equal("Studio", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                Play.Find<CommonFooter>().ClickSceneChange("House");
                Engine.Wait(3f);
                Assert.Equal("House", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void CaptureShareNeedsACatAndAPieceInTheStudio()
        {
            using (var play = new Play())
            {
                play.Load("Studio");
                var studio = Play.Find<StudioScreenShotManager>();
                studio.ClickCapture();
                Engine.Wait(0.5f);
                studio.ClickCaptureShareButton();

                // Without a cat and a piece in the studio, sharing only shows this message and
                // writes nothing to the twitter folder.
                Assert.Equal("t483", Play.Get<Text>(studio, "informationText").text);
                Assert.False(Directory.Exists(Path.Combine(play.DataFolder, "twitter")));
            }
        }
    }
}
