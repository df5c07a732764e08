using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test sets StageData.stageTotal and the save data before it loads a scene, and every
    /// check reads the scene as it was built from those values.
    /// </summary>
    public class PuzzleSelectTests
    {
        [Fact]
        public void StageMapShowsTheReleasedSpansAndAStageOpensTheReadyWindow()
        {
            using (var play = new Play())
            {
                // One save character per stage in order. These sixty characters end at stage 60,
                // so 61 must be open and 62 locked.
                StageData.stageTotal = 120;
                PlayerPrefs.SetString(SaveData.PuzzleKey, new string('3', 59) + "1");
                play.Load("PuzzleSelect");

                // Last cleared 60: up to stage 110, whole spans (to 150), the last stage being 120.
                var nodes = Object.FindObjectsOfType<PuzzleSelectStageNode>().Where(n => n.stageNo > 0).ToList();
                // Nodes numbered 0 are dropped. The rest must be exactly 1 to 120, each once, so
                // the span nodes past stageTotal carry no stage.
                Assert.Equal(Enumerable.Range(1, 120), nodes.Select(n => n.stageNo).OrderBy(n => n));
                Assert.True(Play.Get<Button>(nodes.Single(n => n.stageNo == 61), "button").interactable);
                Assert.False(Play.Get<Button>(nodes.Single(n => n.stageNo == 62), "button").interactable);
                // A fresh save shows 10 hearts, and the refill timer reads MAX! rather than a
                // countdown.
                Assert.Equal("10", Play.Get<Text>(Play.Find<PuzzleSelectManager>(), "heartNumText").text);
                Assert.Equal("MAX!", Play.Get<Text>(Play.Find<PuzzleSelectManager>(), "addHeartTimeText").text);

                // Clicking the first open node opens the ready window titled with that stage.
                nodes.Single(n => n.stageNo == 61).Click();
                var ready = Play.Find<PuzzleSelectReadyWindow>();
                Assert.True(Play.Get<Window>(ready, "readyWindow").openFlag);
                Assert.Equal("Stage 61", Play.Get<Text>(ready, "readyTitleText").text);
            }
        }

        [Fact]
        public void JumpNodeOfTheSecondSpanScrollsToItsStageInTheFirstGroup()
        {
            using (var play = new Play())
            {
                StageData.stageTotal = 200;
                // Exactly sixty stages are cleared out of 200.
                PlayerPrefs.SetString(SaveData.PuzzleKey, new string('3', 60));
                play.Load("PuzzleSelect");
                var jumps = Object.FindObjectsOfType<PuzzleSelectJumpNode>();
                // There are four jump nodes for 200 stages. The one with stageIndex 4 lies past
                // the released spans and stays disabled.
                Assert.Equal(4, jumps.Length);
                Assert.False(Play.Get<Button>(jumps.Single(j => Play.Get<int>(j, "stageIndex") == 4), "button").interactable);

                // Stages 51 to 100 lie in the first group.
                jumps.Single(j => Play.Get<int>(j, "stageIndex") == 2).Click();
                // The scroll animates, so the position is read only after it settles.
                Engine.Wait(2f);
                var content = Play.Get<RectTransform>(Play.Find<PuzzleSelectManager>(), "scrollContent");
                // This is the content's y for the second span's stage, compared to two decimal
                // places.
                Assert.Equal(208f, content.anchoredPosition.y, 2);
            }
        }

        [Fact]
        public void ReadyWindowTakesBoostersFromStockOrDiamondsAndPlaySpendsAHeart()
        {
            using (var play = new Play())
            {
                StageData.stageTotal = 10;
                play.Load("PuzzleSelect");
                // Diamonds and bomb stock are set before the node is clicked, so the ready window
                // sees them when it opens.
                SaveData.Instance.diamond = 15;
                SaveData.Instance.puzzleBomb = 1;
                Play.Find<PuzzleSelectManager>().ClickStageNode(2);
                var ready = Play.Find<PuzzleSelectReadyWindow>();

                // The bomb comes from the stock of 1. The rainbow has no stock and reserves
                // diamonds.
                ready.ClickBomb();
                ready.ClickRainbow();
                // 15 - 13 reserved leaves 2: the cross (10) is short.
                ready.ClickCross();
                // Only the two boosters that could be paid for are queued, in click order.
                Assert.Equal(new[] { BlockManager.Type.Bomb, BlockManager.Type.SameColorRelease }, BlockManager.startCreateBlocks);
                Assert.True(Play.Get<Window>(Play.Find<LackWindow>(), "window").openFlag);
                // The diamond text is read only after 70 frames, so it need not update at once.
                Engine.Frames(70);
                Assert.Equal("2", Play.Get<Text>(ready, "diamondText").text);

                ready.ClickPlay();
                // Play takes one heart (10 to 9) and the reserved diamonds (15 to 2). The bought
                // rainbow lands in stock and the bomb stays there, because stock is taken only
                // when the board places a booster.
                Assert.Equal(9, SaveData.Instance.heart);
                Assert.Equal(2, SaveData.Instance.diamond);
                Assert.Equal(1, SaveData.Instance.puzzleRainbow);
                Assert.Equal(1, SaveData.Instance.puzzleBomb);
                // The selected stage and the stage number are both set before the scene change.
                Assert.Equal(2, PuzzleSelectManager.StageNo);
                Assert.Equal(2, StageData.stageNumber);
                Engine.Wait(3f);
                Assert.Equal("PuzzleStage", SceneManager.GetActiveScene().name);
                // Stage 2 has no rows here, so no board took the boosters: later tests start with none.
                BlockManager.startCreateBlocks.Clear();
            }
        }

        [Fact]
        public void PlayWithNoHeartOpensTheRecoveryWindowAndStays()
        {
            using (var play = new Play())
            {
                StageData.stageTotal = 10;
                play.Load("PuzzleSelect");
                // Hearts are zeroed after load but before the ready window opens.
                SaveData.Instance.heart = 0;
                SaveData.Instance.diamond = 20;
                Play.Find<PuzzleSelectManager>().ClickStageNode(1);
                var ready = Play.Find<PuzzleSelectReadyWindow>();
                ready.ClickBomb();

                ready.ClickPlay();
                Assert.True(Play.Get<Window>(Play.Find<LifeRecoveryWindow>(), "window").openFlag);
                // With no heart, nothing is spent: not the heart, and not the diamonds for the
                // picked bomb.
                Assert.Equal(0, SaveData.Instance.heart);
                Assert.Equal(20, SaveData.Instance.diamond);
                Engine.Wait(3f);
                // Still on the map three seconds later, so no scene change was started.
                Assert.Equal("PuzzleSelect", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void FooterGoesFromHouseToTheStageMapWithNoStagePicked()
        {
            using (var play = new Play())
            {
                StageData.stageTotal = 10;
                play.Load("House");
                // A StageNo left over from an earlier stage must not open the ready window when
                // the map is reached from the footer.
                PuzzleSelectManager.StageNo = 3;

                Play.Find<CommonFooter>().ClickSceneChange("PuzzleSelect");
                Engine.Wait(3f);
                Assert.Equal("PuzzleSelect", SceneManager.GetActiveScene().name);
                Assert.False(Play.Get<Window>(Play.Find<PuzzleSelectReadyWindow>(), "readyWindow").openFlag);

                // The footer also works from the map itself.
                Play.Find<CommonFooter>().ClickSceneChange("Studio");
                Engine.Wait(3f);
                Assert.Equal("Studio", SceneManager.GetActiveScene().name);
            }
        }

        /// <summary>
        /// Boots (master rows from the server stand-in), with the main tutorial behind, and enters the
        /// stage as the ready window does.
        /// </summary>
        private static StageModeManager EnterStage(Play play, int stage, string scoreTotal = null)
        {
            play.Load("AssetLoad");
            Engine.Wait(10f);
            if (scoreTotal != null)
            {
                // Each stage has 17 fields in StageData.Data, with stage 1 at index 0. For
                // example, stage 2's ScoreTotal sits at 17 + the ScoreTotal offset.
                StageData.Data[(stage - 1) * 17 + (int)StageData.DataOffset.ScoreTotal] = scoreTotal;
            }
            // The main tutorial is marked finished and saved before the stage scene loads.
            SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
            SaveData.Instance.SaveAllData();
            // No boosters picked (the ready window's Open clears them).
            BlockManager.startCreateBlocks.Clear();
            // The world stage number and the selected stage are both set, as the ready window sets
            // them.
            WorldManager.SetStageNumber(stage);
            PuzzleSelectManager.StageNo = stage;
            play.Load("PuzzleStage");
            // Thirty frames let the stage build its board before the manager is returned.
            Engine.Frames(30);
            return Play.Find<StageModeManager>();
        }

        private static void Drag(BlockManager board, Block a, Block b)
        {
            // World positions become screen points so the drag goes through the player's input
            // path. They are truncated to whole pixels.
            Vector3 from = board.eyeCamera.WorldToScreenPoint(a.transform.position);
            Vector3 to = board.eyeCamera.WorldToScreenPoint(b.transform.position);
            Player.Commands.Run(new StringReader("drag " + (int)from.x + " " + (int)from.y + " " + (int)to.x + " " + (int)to.y));
        }

        [Fact]
        public void StageClearPaysTheStarsCoinsFirstClearBonusAndDropOfTheRows()
        {
            using (var play = new Play())
            {
                // Stage 1 asking 30 points: the first line (the one the hint shows) clears it.
                StageModeManager stage = EnterStage(play, 1, "30");
                // Coin and diamond start at 0 and heart at 5, so each reward reads as an exact
                // sum.
                SaveData.Instance.coin = 0;
                SaveData.Instance.diamond = 0;
                SaveData.Instance.heart = 5;
                // The hint blocks are read only after this wait.
                Engine.Wait(6f);
                Drag(stage.blockManager, stage.blockManager.hintBlockA, stage.blockManager.hintBlockB);
                Engine.Wait(20f);

                ResultWindow result = stage.resultWindow;
                Assert.True(result.isOpenResult);
                Assert.Equal(3, SaveData.Instance.GetPuzzleRank(1));
                Assert.Equal(3, SaveData.Instance.puzzleStar);
                // Tier 1: first 400, rank1 8, rank2 6, rank3 6.
                Assert.Equal(420, SaveData.Instance.coin);
                Assert.Equal(1, SaveData.Instance.diamond);
                // The first clear adds one diamond (0 to 1) and one heart (5 to 6).
                Assert.Equal(6, SaveData.Instance.heart);
                // First-only drop of stage 1 at 3 stars: cat 4.
                Assert.Equal(1, BuyManager.GetPossesionNum(BuyManager.Category.Cat, 4));
                Assert.True(Play.Get<Window>(result, "dropWindow").openFlag);

                // Next after a clear opens the map with the following stage's ready window.
                result.ClickNext();
                Engine.Wait(3f);
                Assert.Equal("PuzzleSelect", SceneManager.GetActiveScene().name);
                Assert.Equal("Stage 2", Play.Get<Text>(Play.Find<PuzzleSelectReadyWindow>(), "readyTitleText").text);
            }
        }

        [Fact]
        public void GameOverPaysNothingAndNextReopensTheSameStage()
        {
            using (var play = new Play())
            {
                // Stage 2 is timed (60 s, 300 points).
                StageModeManager stage = EnterStage(play, 2);
                // These baselines are taken after entry so a game over can be shown to pay
                // nothing.
                int coin = SaveData.Instance.coin;
                int heart = SaveData.Instance.heart;
                // The clock starts with the first swap.
                Engine.Wait(6f);
                Drag(stage.blockManager, stage.blockManager.hintBlockA, stage.blockManager.hintBlockB);
                // 65 seconds covers the 60-second clock once the first swap has started it.
                Engine.Wait(65f);
                Assert.True(stage.continueWindow.openFlag);

                // Gives up from the continue window.
                stage.OpenGameOver();
                Engine.Wait(3f);
                ResultWindow result = stage.resultWindow;
                Assert.True(result.isOpenResult);
                Assert.True(Play.Get<GameObject>(result, "gameOverObject").activeSelf);
                Assert.Equal(1, SaveData.Instance.puzzleGameOverTotal);
                // Rank stays 0 for a stage that was not cleared.
                Assert.Equal(0, SaveData.Instance.GetPuzzleRank(2));
                Assert.Equal(coin, SaveData.Instance.coin);
                Assert.Equal(heart, SaveData.Instance.heart);

                result.ClickNext();
                Engine.Wait(3f);
                Assert.Equal("PuzzleSelect", SceneManager.GetActiveScene().name);
                Assert.Equal("Stage 2", Play.Get<Text>(Play.Find<PuzzleSelectReadyWindow>(), "readyTitleText").text);
            }
        }

        [Fact]
        public void ReplayPaysOnlyTheRaisedStarsAndNoFirstClearBonus()
        {
            using (var play = new Play())
            {
                // Stage 1 is already cleared at rank 1, so this is a replay.
                PlayerPrefs.SetString(SaveData.PuzzleKey, "1");
                ResultWindow result = EnterStage(play, 1).resultWindow;
                // Turned on as the stage does at its end.
                result.gameObject.SetActive(true);
                SaveData.Instance.coin = 0;
                SaveData.Instance.diamond = 0;
                SaveData.Instance.heart = 5;
                // puzzleStar matches the stored rank of 1, so raising the rank to 3 must bring the
                // total to 3.
                SaveData.Instance.puzzleStar = 1;

                // Called directly: stage 1, rank 3, score 900, and an empty list.
                result.OpenClear(1, 3, 900, new List<object>());
                Assert.Equal(3, SaveData.Instance.puzzleStar);
                Assert.Equal(3, SaveData.Instance.GetPuzzleRank(1));
                // Only 20 coins and no diamond or heart, since the first-clear bonus is not paid
                // again.
                Assert.Equal(20, SaveData.Instance.coin);
                Assert.Equal(0, SaveData.Instance.diamond);
                Assert.Equal(5, SaveData.Instance.heart);
                // needStar 3 reached for the first time: the first-only drop still comes.
                Assert.Equal(1, BuyManager.GetPossesionNum(BuyManager.Category.Cat, 4));
            }
        }

        [Fact]
        public void RareDropMissesCountUpAndTheReliefCountForcesTheDrop()
        {
            using (var play = new Play())
            {
                // Stage 10: building 79 at 7 %, forced on the 22nd clear without it.
                ResultWindow result = EnterStage(play, 1).resultWindow;
                // Turned on as the stage does at its end.
                result.gameObject.SetActive(true);
                // Drop slot 3 already has 21 misses, so this clear is the 22nd.
                SaveData.Instance.SetPuzzleDrop(3, 21);

                result.OpenClear(10, 3, 900, new List<object>());
                Assert.Equal(1, BuyManager.GetPossesionNum(BuyManager.Category.Building, 79));
                // The miss count goes back to 0 once the drop is given.
                Assert.Equal(0, SaveData.Instance.GetPuzzleDrop(3));
            }
        }

        [Fact]
        public void ShareOfTheResultPaysPadPointsWhileUnderFiveADay()
        {
            using (var play = new Play())
            {
                ResultWindow result = EnterStage(play, 1).resultWindow;
                // Turned on as the stage does at its end.
                result.gameObject.SetActive(true);
                Window shareDone = Play.Get<Window>(Play.Find<ShareResultWindow>(), "resultWindow");
                // Four shares are already paid today, so this fifth one is still paid.
                SaveData.Instance.sharePuzzleRewardCount = 4;
                int padPoint = SaveData.Instance.padPoint;

                result.OpenClear(1, 1, 900, new List<object>());
                // Gives the result five seconds to open before the share button is clicked.
                Engine.Wait(5f);
                result.ClickShareButton();
                Engine.Wait(1f);
                shareDone.Close();
                Engine.Wait(1f);
                // Points are read only after the share-done window closes.
                Assert.Equal(padPoint + 3, SaveData.Instance.padPoint);
                Assert.Equal(5, SaveData.Instance.sharePuzzleRewardCount);

                // The next result of the day: shared, but nothing paid.
                result.OpenClear(1, 1, 900, new List<object>());
                Engine.Wait(5f);
                result.ClickShareButton();
                Engine.Wait(1f);
                shareDone.Close();
                Engine.Wait(1f);
                Assert.Equal(padPoint + 3, SaveData.Instance.padPoint);
                // The count keeps rising past five, but the padPoint stays where it was.
                Assert.Equal(6, SaveData.Instance.sharePuzzleRewardCount);
            }
        }
    }
}
