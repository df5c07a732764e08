using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PuzzleSelectTests
    {
        [Fact]
        public void StageMapShowsTheReleasedSpansAndAStageOpensTheReadyWindow()
        {
            using (var play = new Play())
            {
                StageData.stageTotal = 200;
                PlayerPrefs.SetString(SaveData.PuzzleKey, new string('3', 59) + "1");
                play.Load("PuzzleSelect");

                // Last cleared 60: up to stage 110, whole spans: stages 1 to 150.
                var nodes = Object.FindObjectsOfType<PuzzleSelectStageNode>().Where(n => n.stageNo > 0).ToList();
                Assert.Equal(Enumerable.Range(1, 150), nodes.Select(n => n.stageNo).OrderBy(n => n));
                Assert.True(Play.Get<Button>(nodes.Single(n => n.stageNo == 61), "button").interactable);
                Assert.False(Play.Get<Button>(nodes.Single(n => n.stageNo == 62), "button").interactable);
                Assert.Equal("10", Play.Get<Text>(Play.Find<PuzzleSelectManager>(), "heartNumText").text);
                Assert.Equal("MAX!", Play.Get<Text>(Play.Find<PuzzleSelectManager>(), "addHeartTimeText").text);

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
                PlayerPrefs.SetString(SaveData.PuzzleKey, new string('3', 60));
                play.Load("PuzzleSelect");
                var jumps = Object.FindObjectsOfType<PuzzleSelectJumpNode>();
                Assert.Equal(4, jumps.Length);
                Assert.False(Play.Get<Button>(jumps.Single(j => Play.Get<int>(j, "stageIndex") == 4), "button").interactable);

                // Stages 51 to 100 lie in the first group.
                jumps.Single(j => Play.Get<int>(j, "stageIndex") == 2).Click();
                Engine.Wait(2f);
                var content = Play.Get<RectTransform>(Play.Find<PuzzleSelectManager>(), "scrollContent");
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
                SaveData.Instance.diamond = 15;
                SaveData.Instance.puzzleBomb = 1;
                Play.Find<PuzzleSelectManager>().ClickStageNode(2);
                var ready = Play.Find<PuzzleSelectReadyWindow>();

                ready.ClickBomb();
                ready.ClickRainbow();
                // 15 - 13 reserved leaves 2: the cross (10) is short.
                ready.ClickCross();
                Assert.Equal(new[] { BlockManager.Type.Bomb, BlockManager.Type.SameColorRelease }, BlockManager.startCreateBlocks);
                Assert.True(Play.Get<Window>(Play.Find<LackWindow>(), "window").openFlag);
                Engine.Frames(70);
                Assert.Equal("2", Play.Get<Text>(ready, "diamondText").text);

                ready.ClickPlay();
                Assert.Equal(9, SaveData.Instance.heart);
                Assert.Equal(2, SaveData.Instance.diamond);
                Assert.Equal(1, SaveData.Instance.puzzleRainbow);
                Assert.Equal(1, SaveData.Instance.puzzleBomb);
                Assert.Equal(2, PuzzleSelectManager.StageNo);
                Assert.Equal(2, StageData.stageNumber);
                Engine.Wait(3f);
                Assert.Equal("PuzzleStage", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void PlayWithNoHeartOpensTheRecoveryWindowAndStays()
        {
            using (var play = new Play())
            {
                StageData.stageTotal = 10;
                play.Load("PuzzleSelect");
                SaveData.Instance.heart = 0;
                SaveData.Instance.diamond = 20;
                Play.Find<PuzzleSelectManager>().ClickStageNode(1);
                var ready = Play.Find<PuzzleSelectReadyWindow>();
                ready.ClickBomb();

                ready.ClickPlay();
                Assert.True(Play.Get<Window>(Play.Find<LifeRecoveryWindow>(), "window").openFlag);
                Assert.Equal(0, SaveData.Instance.heart);
                Assert.Equal(20, SaveData.Instance.diamond);
                Engine.Wait(3f);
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
                PuzzleSelectManager.StageNo = 3;

                Play.Find<CommonFooter>().ClickSceneChange("PuzzleSelect");
                Engine.Wait(3f);
                Assert.Equal("PuzzleSelect", SceneManager.GetActiveScene().name);
                Assert.False(Play.Get<Window>(Play.Find<PuzzleSelectReadyWindow>(), "readyWindow").openFlag);

                Play.Find<CommonFooter>().ClickSceneChange("Studio");
                Engine.Wait(3f);
                Assert.Equal("Studio", SceneManager.GetActiveScene().name);
            }
        }
    }
}
