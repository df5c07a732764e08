/*
 * Each test drives the puzzle stage from boot to its outcome on a fresh Play, and the assembly
 * runs tests one at a time. EnterStage loads AssetLoad, waits for Title, runs an optional setup
 * that edits the loaded stage rows in StageData.Data and fields of SaveData.Instance, saves, sets
 * the stage number and loads PuzzleStage. Input goes through Player.Commands text commands (drag,
 * tap, key, frames) at screen points projected from board cells. Game time only advances through
 * Engine.Wait and Engine.Frames, and WaitUntil polls between them. Board cells are read as
 * blocks[y, x], while every helper here takes x before y.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The puzzle stage as the PuzzleStage scene joins StageModeManager and BlockManager: stage 1 is
    /// move-limited (the tutorial's layout, a score of 30 to clear), stage 2 timed (mst/8.json).
    /// </summary>
    public class PuzzleStageTests
    {
        /// <summary>
        /// Number of strings in each stage's row of the flat StageData.Data array. Field f of stage
        /// n sits at (n - 1) * 17 + f, so stage 2's TimeTotal is at 17 + (int)TimeTotal.
        /// </summary>
        private const int Fields = 17;

        /// <summary>
        /// Boots (master data from the server stand-in), lets the test change the stage's row and
        /// save data, and enters the stage as the ready window does.
        /// </summary>
        private static StageModeManager EnterStage(Play play, int stage, Action setup = null)
        {
            play.Load("AssetLoad");
            Engine.Wait(10f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            // Setup runs only after boot, so it edits the rows and save data that boot loaded.
            if (setup != null)
            {
                setup();
            }
            // Stores whatever setup changed in SaveData.Instance before the stage scene is built.
            SaveData.Instance.SaveAllData();
            WorldManager.SetStageNumber(stage);
            play.Load("PuzzleStage");
            // Thirty more frames for the stage to build its board before the test reads it.
            Engine.Frames(30);
            return Play.Find<StageModeManager>();
        }

        private static void SetField(int stage, StageData.DataOffset offset, string value)
        {
            // Overwrites one field in place. Stage 1 starts at index 0, so its BlockMap is
            // StageData.Data[(int)BlockMap], which is what SetCell and the line-of-four test read
            // back.
            StageData.Data[(stage - 1) * Fields + (int)offset] = value;
        }

        /// <summary>
        /// Stage 1's board made whole: colour (x + 2y) % 5 has no line, and the tutorial's cells make
        /// exactly one line of three when (5,4) moves down.
        /// </summary>
        private static void FixedBoard()
        {
            // Builds nine rows, y = 0 to 8, of nine cells each, written "0-" plus the colour plus
            // one. Neighbours across differ by 1 and neighbours up and down by 2 (mod 5), so no
            // three match. Row 0 is colours 0,1,2,3,4,0,1,2,3, that is 0-1 to 0-5 and back to 0-1.
            var rows = new List<string>();
            // Check of the one changed cell: (3,5) is (3 + 10) % 5 = 3, (5,4) is (5 + 8) % 5 = 3
            // and (5,5) is 0. Swapping (5,4) with (5,5) puts colour 3 at (3,5), (4,5) and (5,5).
            for (int y = 0; y < 9; y++)
            {
                // (4,5) takes the colour of its line neighbours (3,5) and (5,4).
                rows.Add(string.Join(",", Enumerable.Range(0, 9).Select(x => "0-" + ((y == 5 && x == 4 ? 3 : (x + 2 * y) % 5) + 1))));
            }
            // Rows are joined by "/" and cells by ",", the layout SetCell and the line-of-four
            // test split again.
            string map = string.Join("/", rows);
            SetField(1, StageData.DataOffset.BlockMap, map);
        }

        /// <summary>
        /// Past the tutorial stages: no forced swaps.
        /// </summary>
        private static void TutorialsDone()
        {
            // Ten entries of 1. The tutorial tests give stage n a list of n - 1 entries, so this
            // length places the save past stages 1 to 10.
            SaveData.Instance.puzzleList = Enumerable.Repeat(1, 10).ToList();
        }

        /// <summary>
        /// Runs the game until the condition holds (cascades take as long as the refills keep
        /// making lines), at most a minute.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            // 600 steps of 0.1 s give at most 60 seconds of game time. The condition is tested
            // once more at the end, so a timeout fails the test instead of falling through.
            for (int i = 0; i < 600 && !condition(); i++)
            {
                Engine.Wait(0.1f);
            }
            Assert.True(condition());
        }

        private static string Cell(BlockManager board, int x, int y)
        {
            // The block at column x, row y is projected through the board's eyeCamera to screen
            // pixels. The fractions are truncated and the result is written "x y" for the command
            // text.
            Vector3 p = board.eyeCamera.WorldToScreenPoint(board.blocks[y, x].transform.position);
            return (int)p.x + " " + (int)p.y;
        }

        private static void Drag(BlockManager board, int x1, int y1, int x2, int y2)
        {
            // One command line: drag from the first block's screen point to the second's.
            Player.Commands.Run(new StringReader("drag " + Cell(board, x1, y1) + " " + Cell(board, x2, y2)));
        }

        private static void Tap(BlockManager board, int x, int y)
        {
            // A single tap on the block's screen point, which the item tests use to aim a hammer.
            Player.Commands.Run(new StringReader("tap " + Cell(board, x, y)));
        }

        /// <summary>
        /// Plays the board's hint: a swap that makes a line.
        /// </summary>
        private static void PlayHint(BlockManager board)
        {
            // Plays one second before the hint is read. The assert stops the test here if the
            // board has chosen no hint pair by then.
            Engine.Wait(1f);
            Assert.NotNull(board.hintBlockA);
            // indexX and indexY hold the block's column and row, which matches the x, y order of
            // Drag.
            Drag(board, board.hintBlockA.indexX, board.hintBlockA.indexY, board.hintBlockB.indexX, board.hintBlockB.indexY);
        }

        [Fact]
        public void SwapMakingALineOfThreeReleasesItScoresAndRefills()
        {
            using (var play = new Play())
            {
                // ScoreTotal 100000 keeps the 30 points of this one line from clearing the stage,
                // so the refill can be checked without the result getting in the way.
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    FixedBoard();
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                });
                BlockManager board = stage.blockManager;
                // Indexed [y, x], these are the blocks at (3,5), (4,5) and (5,4). The last one
                // moves down to (5,5) and completes the line.
                Block[] line = { board.blocks[5, 3], board.blocks[5, 4], board.blocks[4, 5] };

                // Colour 4 at (3,5), (4,5) and (5,4): moving (5,4) down makes the line.
                Drag(board, 5, 4, 5, 5);
                // 0.6 seconds is enough for the line to go and its column to fall, but is read
                // before the board settles.
                Engine.Wait(0.6f);

                // The line left, the blocks above fell into it and the released ones came back on top.
                Assert.Equal(9, stage.restTouch);
                // One move spent out of ten, and three blocks give 30 points; the line-of-four
                // test gets 40 from four.
                Assert.Equal(30, stage.score.currentValue);
                // Row 5 at x = 3, 4 and 5 now holds the blocks that fell from above.
                Assert.DoesNotContain(board.blocks[5, 3], line);
                Assert.DoesNotContain(board.blocks[5, 4], line);
                Assert.DoesNotContain(board.blocks[5, 5], line);
                // The released Block objects are reused: each is back at row 0 of its own column,
                // above the blocks that fell one cell.
                Assert.Contains(board.blocks[0, 3], line);
                Assert.Contains(board.blocks[0, 4], line);
                Assert.Contains(board.blocks[0, 5], line);

                Engine.Wait(3f);
                // After three more seconds the board has stopped moving.
                Assert.True(board.CheckFree(true));
                // 81 distinct blocks for 9 × 9 cells: no Block object fills two cells, and every
                // one is waiting and not marked for release.
                Assert.Equal(81, board.blocks.Cast<Block>().Distinct().Count(b => b.status == Block.Status.Wait && !b.releaseFlag));
            }
        }

        [Fact]
        public void MoveLimitedStageClearsWhenItsGoalIsMet()
        {
            using (var play = new Play())
            {
                // No setup, so the stage keeps its tutorial layout and its score goal of 30. The
                // drag below is the tutorial's hint pair.
                StageModeManager stage = EnterStage(play, 1);
                // Read before the play, so the count can be checked to rise by exactly one.
                int clears = SaveData.Instance.puzzleClearTotal;

                Drag(stage.blockManager, 5, 4, 5, 5);
                WaitUntil(() => stage.resultWindow.isOpenResult);

                // The cat's bonus and the moves left (3000 each) are paid before the result.
                Assert.True(stage.resultWindow.isOpenResult);
                // Every move left has been turned into score, so none remain when the result
                // opens.
                Assert.Equal(0, stage.restTouch);
                Assert.True(stage.score.currentValue >= 30 + 3000);
                Assert.Equal(clears + 1, SaveData.Instance.puzzleClearTotal);
                // Rank 3 on stage 1, and the stage number moves on to 2 for the next stage.
                Assert.Equal(3, SaveData.Instance.GetPuzzleRank(1));
                Assert.Equal(2, WorldManager.GetStageNumber());
            }
        }

        [Fact]
        public void MoveLimitedStageFailsAtZeroMovesAndGivingUpEndsIt()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    // One move and an out-of-reach goal: the single swap ends the moves without
                    // clearing.
                    SetField(1, StageData.DataOffset.TouchTotal, "1");
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                });
                int overs = SaveData.Instance.puzzleGameOverTotal;

                Drag(stage.blockManager, 5, 4, 5, 5);
                // With no moves left the stage offers a continue rather than a result.
                WaitUntil(() => stage.continueWindow.openFlag);
                Assert.Equal(0, stage.restTouch);
                Assert.False(stage.resultWindow.isOpenResult);

                // Giving up at the continue window counts one more game over. The stage number
                // stays at 1.
                stage.OpenGameOver();
                WaitUntil(() => stage.resultWindow.isOpenResult);
                Assert.Equal(overs + 1, SaveData.Instance.puzzleGameOverTotal);
                Assert.Equal(1, WorldManager.GetStageNumber());
            }
        }

        [Fact]
        public void ContinueBuysMovesWithDiamondsOrOpensTheLackWindow()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    // One move, as in the previous test, so the swap below reaches the continue
                    // window at once.
                    SetField(1, StageData.DataOffset.TouchTotal, "1");
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                    // Ten diamonds is less than one continue's price.
                    SaveData.Instance.diamond = 10;
                });
                Drag(stage.blockManager, 5, 4, 5, 5);
                WaitUntil(() => stage.continueWindow.openFlag);

                // 15 diamonds a continue: short, the lack window opens and the stage stays over.
                stage.Continue();
                Engine.Frames(2);
                // lackWindow and its window field are read by reflection, as the scene wired them.
                Assert.True(Play.Get<Window>(Play.Get<LackWindow>(stage, "lackWindow"), "window").openFlag);
                Assert.True(stage.resultFlag);
                // Nothing is spent when the price can't be paid.
                Assert.Equal(10, SaveData.Instance.diamond);

                SaveData.Instance.diamond = 100;
                stage.Continue();
                Engine.Wait(1f);
                Assert.False(stage.resultFlag);
                Assert.False(stage.continueWindow.openFlag);
                // A bought continue gives five moves and takes 15 diamonds: 100 - 15 = 85.
                Assert.Equal(5, stage.restTouch);
                Assert.Equal(85, SaveData.Instance.diamond);
                // The continue bought is counted in the save data.
                Assert.Equal(1, SaveData.Instance.GetPlusContinue());

                PlayHint(stage.blockManager);
                WaitUntil(() => stage.blockManager.CheckFree(true));
                // The hint swap spends one of the five bought moves.
                Assert.Equal(4, stage.restTouch);
            }
        }

        [Fact]
        public void TimedStageEndsWhenItsTimeRunsOut()
        {
            using (var play = new Play())
            {
                // Stage 2 is timed; TimeTotal 3 gives three seconds and ScoreTotal 100000 keeps
                // the score from clearing it.
                StageModeManager stage = EnterStage(play, 2, () =>
                {
                    TutorialsDone();
                    SetField(2, StageData.DataOffset.TimeTotal, "3");
                    SetField(2, StageData.DataOffset.ScoreTotal, "100000");
                });

                // The clock starts with the first move.
                Engine.Wait(4f);
                // Four seconds with no move played leave the full three seconds, compared exactly.
                Assert.Equal(3f, stage.timeGauge.restTime);
                PlayHint(stage.blockManager);
                WaitUntil(() => stage.continueWindow.openFlag);
                // The clock stops at exactly 0, and the unmet goal leads to the continue window.
                Assert.Equal(0f, stage.timeGauge.restTime);
            }
        }

        [Fact]
        public void TimedStageWithItsGoalMetClearsWhenTheTimeRunsOut()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 2, () =>
                {
                    TutorialsDone();
                    SetField(2, StageData.DataOffset.TimeTotal, "3");
                    SetField(2, StageData.DataOffset.ScoreTotal, "30");
                    // An empty PlateMap leaves the score of 30 as the goal to meet.
                    SetField(2, StageData.DataOffset.PlateMap, string.Empty);
                });
                PlayHint(stage.blockManager);
                Engine.Wait(1f);
                // One second after the swap the score may already be met, but the stage goes on
                // until its time runs out.
                Assert.False(stage.resultFlag);

                WaitUntil(() => stage.resultWindow.isOpenResult);
                Assert.Equal(0f, stage.timeGauge.restTime);
                // Any rank from 1 to 3 is accepted for a timed clear.
                Assert.InRange(SaveData.Instance.GetPuzzleRank(2), 1, 3);
            }
        }

        [Fact]
        public void ItemsUseTheStockFirstThenDiamondsAndTheLackWindowWhenShort()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                    // One hammer and one shuffle in stock and no colour hammer, with 100 diamonds
                    // for purchases.
                    SaveData.Instance.puzzleHammer = 1;
                    SaveData.Instance.puzzleShuffle = 1;
                    SaveData.Instance.puzzleColorHammer = 0;
                    SaveData.Instance.diamond = 100;
                });
                BlockManager board = stage.blockManager;
                // Items are only used on a board that has stopped moving.
                WaitUntil(() => board.CheckFree(true));

                // Hammer from the stock: the tapped block is released.
                Block hit = board.blocks[2, 2];
                stage.OnClickHammerButton();
                // Picking the hammer stops the board until a block is tapped.
                Assert.True(board.stopFlag);
                Tap(board, 2, 2);
                WaitUntil(() => SaveData.Instance.puzzleHammer == 0 && !board.stopFlag && board.CheckFree(true));
                // The tapped cell now holds another block, and the stock hammer was used instead
                // of diamonds.
                Assert.NotSame(hit, board.blocks[2, 2]);
                Assert.Equal(100, SaveData.Instance.diamond);

                // Colour hammer bought with diamonds: every block of the tapped colour is released.
                int color = board.blocks[3, 3].blockColor;
                // Only normal blocks (type 0) of the tapped colour are counted.
                int ofColor = board.blocks.Cast<Block>().Count(b => b.type == 0 && b.blockColor == color);
                // Release count for that colour before the hammer, so only the rise is measured.
                int released = board.colorReleaseCounts[color];
                stage.OnClickColorHammerButton();
                Tap(board, 3, 3);
                WaitUntil(() => !board.stopFlag && board.CheckFree(true) && !stage.useColorHammerFlagValue);
                // At least every counted block of that colour has gone; refills and cascades can
                // add more.
                Assert.True(board.colorReleaseCounts[color] - released >= ofColor);
                // With no colour hammer in stock, its price from BuyManager came out of the 100
                // diamonds.
                Assert.Equal(100 - BuyManager.GetPrice(BuyManager.Category.PuzzleColorHammer), SaveData.Instance.diamond);
                Assert.Equal(0, SaveData.Instance.puzzleColorHammer);

                // Shuffle from the stock deals the board again.
                stage.OnClickShuffleButton();
                // The shuffle button asks first, and CheckYesShuffle answers yes.
                stage.CheckYesShuffle();
                WaitUntil(() => !stage.shuffleAnime);
                // The stock shuffle was used, and the board runs again once the shuffle animation
                // ends.
                Assert.Equal(0, SaveData.Instance.puzzleShuffle);
                Assert.False(board.stopFlag);

                // No stock and no diamonds: the lack window, and the board holds.
                SaveData.Instance.diamond = 0;
                stage.OnClickShuffleButton();
                Assert.True(Play.Get<Window>(Play.Get<LackWindow>(stage, "lackWindow"), "window").openFlag);
                // The board stays stopped while the lack window is open.
                Assert.True(board.stopFlag);
            }
        }

        [Fact]
        public void ClosingTheLackWindowLetsTheBoardGoOn()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                    SaveData.Instance.puzzleHammer = 0;
                    // No hammer and no diamonds, so the hammer button goes straight to the lack
                    // window.
                    SaveData.Instance.diamond = 0;
                });
                stage.OnClickHammerButton();
                Assert.True(stage.blockManager.stopFlag);

                // Closing the lack window with no purchase.
                Play.Get<LackWindow>(stage, "lackWindow").Close();
                Engine.Wait(1f);
                // One second after closing, the board runs again and a move can be played.
                Assert.False(stage.blockManager.stopFlag);
                PlayHint(stage.blockManager);
                WaitUntil(() => stage.blockManager.CheckFree(true));
                Assert.Equal(9, stage.restTouch);
            }
        }

        [Fact]
        public void EscapeOpensThePauseMenuWhichStopsTheBoardAndReturnsToTheMap()
        {
            using (var play = new Play())
            {
                // Stage 2 so that the pause can be checked on the time gauge too.
                StageModeManager stage = EnterStage(play, 2, TutorialsDone);
                // The first move starts the clock.
                PlayHint(stage.blockManager);
                WaitUntil(() => stage.blockManager.CheckFree(true));
                Assert.False(stage.timeGauge.stop);

                // Escape, then two frames for the menu to open.
                Player.Commands.Run(new StringReader("key Escape\nframes 2"));
                Assert.True(stage.menuWindow.openFlag);
                Assert.True(stage.blockManager.stopFlag);
                // The remaining time at the pause, compared after two more seconds of play.
                float rest = stage.timeGauge.restTime;
                Engine.Wait(2f);
                Assert.Equal(rest, stage.timeGauge.restTime);

                // Six frames pass with the menu open before the second Escape closes it, then
                // twenty more frames of play.
                Player.Commands.Run(new StringReader("frames 6\nkey Escape\nframes 20"));
                Assert.False(stage.menuWindow.openFlag);
                Assert.False(stage.blockManager.stopFlag);
                Engine.Wait(1f);
                // After the pause ends the clock counts down again.
                Assert.True(stage.timeGauge.restTime < rest);

                // The menu's return button leaves the stage for PuzzleSelect.
                Play.Find<PuzzleStageMenuWindow>().ClickReturn();
                Engine.Wait(3f);
                Assert.Equal("PuzzleSelect", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void SwapMakingNoLineBouncesBackAndCostsNoMove()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    // The tutorial is marked done, so free swaps are allowed on the fixed board.
                    TutorialsDone();
                    FixedBoard();
                });
                BlockManager board = stage.blockManager;
                // (0,0) has colour 0 and (1,0) colour 1. Swapped, (0,0) takes colour 1 next to
                // (1,0) = 0 and above (0,1) = 2 and (0,2) = 4, so no line forms.
                Block first = board.blocks[0, 0];

                // Colours 1 and 2 side by side: exchanged they line up with nothing.
                Drag(board, 0, 0, 1, 0);
                Engine.Wait(1f);

                // The swap is undone: the same block is back at (0,0), no move is spent and no
                // score is added.
                Assert.Same(first, board.blocks[0, 0]);
                Assert.Equal(10, stage.restTouch);
                Assert.Equal(0, stage.score.currentValue);
                Assert.True(board.CheckFree(false));
            }
        }

        [Fact]
        public void LineOfFourLeavesALineBlockWhereTheSwappedBlockWent()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    FixedBoard();
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                    // FixedBoard has already written stage 1's map, which starts at index 0.
                    string[] rows = StageData.Data[(int)StageData.DataOffset.BlockMap].Split('/');
                    string[] cells = rows[5].Split(',');
                    // (6,5) becomes colour 3, so moving (5,4) down gives colour 3 from x = 3 to 6
                    // in row 5.
                    cells[6] = "0-4";
                    rows[5] = string.Join(",", cells);
                    SetField(1, StageData.DataOffset.BlockMap, string.Join("/", rows));
                });
                BlockManager board = stage.blockManager;
                // This is the block at (5,4), the one the drag moves down.
                Block moved = board.blocks[4, 5];

                Drag(board, 5, 4, 5, 5);
                Engine.Wait(0.6f);

                // The moved block is not released. It stays at (5,5) and becomes a column-clearing
                // line block, while the other three go for 40 points.
                Assert.Same(moved, board.blocks[5, 5]);
                Assert.Equal((int)BlockManager.Type.LineYRelease, moved.type);
                Assert.Equal(40, stage.score.currentValue);
            }
        }

        [Fact]
        public void BoardWithNoSwapLeftEndsTheStageWithoutAContinue()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    // Every cell gets the same code, 49, and the board has no swap that can make a
                    // line.
                    SetField(1, StageData.DataOffset.BlockMap, string.Join("/", Enumerable.Repeat(string.Join(",", Enumerable.Repeat("49", 9)), 9)));
                });
                int overs = SaveData.Instance.puzzleGameOverTotal;

                // The stage ends by itself with no move played.
                WaitUntil(() => stage.resultWindow.isOpenResult);
                Assert.True(stage.blockManager.stalemateFlag);
                // A board with no swap left ends with no continue, and it counts as a game over.
                Assert.False(stage.continueWindow.openFlag);
                Assert.Equal(overs + 1, SaveData.Instance.puzzleGameOverTotal);
            }
        }

        [Fact]
        public void BoostersPickedInTheReadyWindowAreOnTheBoardAndLeaveTheStock()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    // Stock of one bomb and two crosses, and the ready window's picks put in the
                    // static startCreateBlocks list.
                    SaveData.Instance.puzzleBomb = 1;
                    SaveData.Instance.puzzleCross = 2;
                    BlockManager.startCreateBlocks.Add(BlockManager.Type.Bomb);
                    BlockManager.startCreateBlocks.Add(BlockManager.Type.CrossRelease);
                });
                Block[] blocks = stage.blockManager.blocks.Cast<Block>().ToArray();

                // Exactly one of each picked booster is on the board.
                Assert.Single(blocks, b => b.type == (int)BlockManager.Type.Bomb);
                Assert.Single(blocks, b => b.type == (int)BlockManager.Type.CrossRelease);
                // Each picked booster took one from its stock: 1 to 0 and 2 to 1.
                Assert.Equal(0, SaveData.Instance.puzzleBomb);
                Assert.Equal(1, SaveData.Instance.puzzleCross);
                // The stage empties the static list once it has placed the boosters.
                Assert.Empty(BlockManager.startCreateBlocks);
            }
        }

        [Fact]
        public void FirstStageTutorialLetsOnlyItsHintPairBeSwapped()
        {
            using (var play = new Play())
            {
                // No TutorialsDone, so stage 1's tutorial runs on its own layout.
                StageModeManager stage = EnterStage(play, 1, () => SetField(1, StageData.DataOffset.ScoreTotal, "100000"));
                BlockManager board = stage.blockManager;
                Tutorial tutorial = stage.tutorial;
                // The tutorial's hint pair is (5,4) and (5,5), the pair the other stage 1 tests
                // drag.
                Assert.Same(board.blocks[4, 5], board.hintBlockA);
                Assert.Same(board.blocks[5, 5], board.hintBlockB);
                // The message shows its text key.
                Assert.Equal("t422", tutorial.messageText.text);

                Block corner = board.blocks[0, 0];
                // A swap away from the pair is refused: same block, no move spent.
                Drag(board, 0, 0, 1, 0);
                Engine.Wait(1f);
                Assert.Same(corner, board.blocks[0, 0]);
                Assert.Equal(10, stage.restTouch);

                Drag(board, 5, 4, 5, 5);
                // Playing the pair moves the tutorial on to its next message and costs one move.
                WaitUntil(() => tutorial.messageText.text == "t423");
                Assert.Equal(9, stage.restTouch);
                // Once the forced swap is played, catchForgive is on again, as the multi-stage
                // tutorial test also checks after its last swap.
                Assert.True(board.blocks[0, 0].catchForgive);
            }
        }

        /// <summary>
        /// Sets one cell of stage 1's block map.
        /// </summary>
        private static void SetCell(int x, int y, string code)
        {
            // Reads stage 1's current map, so SetCell edits on top of FixedBoard or whatever was
            // set before. Rows are split by "/" and cells by ",", and the cell is replaced at
            // [y][x].
            string[] rows = StageData.Data[(int)StageData.DataOffset.BlockMap].Split('/');
            string[] cells = rows[y].Split(',');
            cells[x] = code;
            rows[y] = string.Join(",", cells);
            SetField(1, StageData.DataOffset.BlockMap, string.Join("/", rows));
        }

        [Fact]
        public void TimeBombCountsDownEachMoveAndAtZeroCostsMoves()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    FixedBoard();
                    // A time bomb code at (0,0), which the first assert reads as a count of 5.
                    SetCell(0, 0, "18-1");
                    // A second line: (2,7) moving down joins (0,8) and (1,8).
                    SetCell(1, 8, "0-2");
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                });
                BlockManager board = stage.blockManager;
                Block bomb = board.blocks[0, 0];
                // The count and the bomb's sprite name agree: time_bomb_5.
                Assert.Equal(5, bomb.timeBombCount);
                Assert.Equal("time_bomb_5", bomb.hideSprite.sprite.name);

                Drag(board, 5, 4, 5, 5);
                WaitUntil(() => board.CheckFree(true));
                // One move counts the bomb down by one, and only one move is spent.
                Assert.Equal(4, bomb.timeBombCount);
                Assert.Equal("time_bomb_4", bomb.hideSprite.sprite.name);
                Assert.Equal(9, stage.restTouch);

                // At zero it takes five moves besides the one played and leaves the board.
                bomb.timeBombCount = 1;
                Drag(board, 2, 7, 2, 8);
                WaitUntil(() => board.CheckFree(true));
                // Nine moves minus the one played minus five for the bomb leave 3.
                Assert.Equal(3, stage.restTouch);
                Assert.DoesNotContain(board.blocks.Cast<Block>(), b => b.type == (int)BlockManager.Type.TimeBomb);
            }
        }

        [Fact]
        public void EnemyBesideALineTakesAHitAndAtZeroHitsTheMovesAndCountsAgain()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    FixedBoard();
                    // Enemy code at (6,5), the cell right of the line that the first drag makes in
                    // row 5.
                    SetCell(6, 5, "19");
                    SaveData.Instance.puzzleHammer = 1;
                    SetCell(1, 8, "0-2");
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                });
                BlockManager board = stage.blockManager;
                // Indexed [y, x], this is the enemy at (6,5).
                Block enemy = board.blocks[5, 6];
                Assert.Equal(1, board.enemyTotal);

                // The line (3,5)-(5,5) ends beside it: one of its two lives goes.
                Drag(board, 5, 4, 5, 5);
                WaitUntil(() => board.CheckFree(true));
                Assert.Same(enemy, board.blocks[5, 6]);
                // One life left after the hit. Its count reads 2 after the move.
                Assert.Equal(1, enemy.lifePoint);
                Assert.Equal(2, enemy.timeBombCount);
                Assert.False(stage.resultFlag);

                // Forces the next move, away from the enemy, to bring its count to zero.
                enemy.timeBombCount = 1;
                Drag(board, 2, 7, 2, 8);
                WaitUntil(() => board.CheckFree(true));
                // The enemy at zero costs five moves like the time bomb: 9 - 1 - 5 = 3.
                Assert.Equal(3, stage.restTouch);
                // Its count starts again at 3, and the enemy stays on the board.
                Assert.Equal(3, enemy.timeBombCount);
                Assert.Equal(1, board.enemyTotal);

                // The second hit (a hammer) takes its last life: it leaves and the enemy goal is met.
                stage.OnClickHammerButton();
                // The hammer on (6,5) is the second hit and takes its last life.
                Tap(board, 6, 5);
                WaitUntil(() => board.enemyTotal == 0 && board.CheckFree(true));
                // The enemy's cell now holds another block.
                Assert.NotSame(enemy, board.blocks[5, 6]);
            }
        }

        [Fact]
        public void LockedBlockSwapsOnlyAcrossItsBar()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    FixedBoard();
                    // The moving block (5,4) keeps colour 3 but carries a lock suffix, so the line
                    // swap from the other tests is tested against the lock.
                    SetCell(5, 4, "0-4-l1");
                    SetCell(1, 8, "0-2");
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                });
                BlockManager board = stage.blockManager;
                Block locked = board.blocks[4, 5];
                // The lock shows through lock2Sprite.
                Assert.True(locked.lock2Sprite.gameObject.activeSelf);

                // An upright bar: the line down the column is not played.
                Drag(board, 5, 4, 5, 5);
                Engine.Wait(1f);
                // The swap is refused: same block in place, no move spent, and the stage goes on.
                Assert.Same(locked, board.blocks[4, 5]);
                Assert.Equal(10, stage.restTouch);
                Assert.False(stage.resultFlag);
            }
        }

        [Fact]
        public void KeySwappedIntoItsDoorOpensTheCellsTheDoorShut()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    FixedBoard();
                    // A key code at (1,0) and a door code at (2,0), with one door entry in Doors.
                    SetCell(1, 0, "47");
                    SetCell(2, 0, "48");
                    SetField(1, StageData.DataOffset.Doors, "0,0,0,0");
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                });
                BlockManager board = stage.blockManager;
                // The shut cells, as [y, x]: (0,0), (0,1) and (1,1).
                Block[] shut = { board.blocks[0, 0], board.blocks[1, 0], board.blocks[1, 1] };
                // Each shut cell is kept out of line checks and releases and shows a plate.
                Assert.All(shut, b => Assert.True(b.sameCheckFlagStop && b.releasePossibleStop && b.plateSprite.gameObject.activeSelf));

                // Dragging from (2,0) to (1,0) swaps the key into its door.
                Drag(board, 2, 0, 1, 0);
                WaitUntil(() => board.CheckFree(true));
                // All three cells are open again, with no plate.
                Assert.All(shut, b => Assert.False(b.sameCheckFlagStop || b.releasePossibleStop || b.plateSprite.gameObject.activeSelf));
                // Both the door and the key have left the board, and the swap cost one move.
                Assert.DoesNotContain(board.blocks.Cast<Block>(), b => b.type == (int)BlockManager.Type.Door || b.type == (int)BlockManager.Type.Key);
                Assert.Equal(9, stage.restTouch);
            }
        }

        [Fact]
        public void ScoreDoorOpensWhenTheScoreReachesItsNeed()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    FixedBoard();
                    SetCell(1, 8, "0-2");
                    // Two door entries, split by "/".
                    SetField(1, StageData.DataOffset.Doors, "1,0,0,0,40/1,0,7,0,30");
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                });
                BlockManager board = stage.blockManager;
                Block shut = board.blocks[0, 7], stillShut = board.blocks[0, 0];

                Drag(board, 5, 4, 5, 5);
                WaitUntil(() => board.CheckFree(true));
                // The line is worth 30 points. At that score the door over (0,7) is open and the
                // one over (0,0) is still shut.
                Assert.Equal(30, stage.score.currentValue);
                Assert.False(shut.sameCheckFlagStop || shut.releasePossibleStop);
                Assert.True(stillShut.sameCheckFlagStop && stillShut.releasePossibleStop);
            }
        }

        [Fact]
        public void StageWithItsCloverStandingDoesNotClearOnTheScoreAlone()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 3, () =>
                {
                    TutorialsDone();
                    // Stage 3's own clover goal stays, and its score goal is lowered to 30.
                    SetField(3, StageData.DataOffset.ScoreTotal, "30");
                });
                PlayHint(stage.blockManager);
                WaitUntil(() => stage.blockManager.CheckFree(true));
                Assert.True(stage.score.currentValue >= 30);
                // Score alone does not clear it while the clover goal is unmet.
                Assert.Equal(0, stage.blockManager.cloverCurrent);
                Assert.True(stage.cloverIcon.activeSelf);
                Assert.False(stage.resultFlag);
            }
        }

        [Fact]
        public void CloverLosesItsLastLeafToALineAndMeetsTheCloverGoal()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    FixedBoard();
                    // A line block code at (0,2) in row 2, and a clover on the colour 0 block at
                    // (4,2).
                    SetCell(0, 2, "6-1");
                    SetCell(4, 2, "0-1-c1");
                    // A score goal of 0 leaves the clover as the goal left to meet.
                    SetField(1, StageData.DataOffset.ScoreTotal, "0");
                    SaveData.Instance.puzzleHammer = 1;
                });
                BlockManager board = stage.blockManager;
                // Indexed [y, x], this is the clovered block at (4,2).
                Block clover = board.blocks[2, 4];
                Assert.Equal(1, board.cloverNeed);
                Assert.True(stage.cloverIcon.activeSelf);

                // The hammered line block sweeps the row: the clover takes the hit instead of its block.
                stage.OnClickHammerButton();
                // Hammering the line block at (0,2) sweeps row 2, which reaches the clover.
                Tap(board, 0, 2);
                WaitUntil(() => board.cloverCurrent == 1);
                // The cell lost its clover and is now Empty: the clover took the hit.
                Assert.Null(clover.clover);
                Assert.Equal((int)BlockManager.Type.Empty, clover.type);
                // The clover goal met, with a score goal of 0, ends the stage in a clear.
                WaitUntil(() => stage.resultWindow.isOpenResult);
            }
        }

        [Fact]
        public void BlackHoleTurnsTheBlockOnItsCellIntoItsTypeAfterAMove()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1, () =>
                {
                    TutorialsDone();
                    FixedBoard();
                    // A colour 0 block at (0,0) with a black hole suffix.
                    SetCell(0, 0, "0-1-h6");
                    SetField(1, StageData.DataOffset.ScoreTotal, "100000");
                });
                BlockManager board = stage.blockManager;
                Block held = board.blocks[0, 0];
                Engine.Wait(1f);
                // Before any move the block keeps its normal type.
                Assert.Equal((int)BlockManager.Type.Normal, held.type);

                Drag(board, 5, 4, 5, 5);
                WaitUntil(() => board.CheckFree(true));
                // After one move the same Block object is still at (0,0), now a LineXRelease
                // block, and the move cost one.
                Assert.Same(held, board.blocks[0, 0]);
                Assert.Equal((int)BlockManager.Type.LineXRelease, held.type);
                Assert.Equal(9, stage.restTouch);
            }
        }

        [Fact]
        public void TutorialStagesLeadTheirForcedSwapsToTheirEnd()
        {
            // Each stage's forced swaps, x,y to x,y; stage 3's time bomb counts them down without reaching zero.
            var stages = new Dictionary<int, int[][]>
            {
                { 3, new[] { new[] { 7, 5, 7, 6 }, new[] { 7, 7, 8, 7 }, new[] { 1, 6, 2, 6 }, new[] { 2, 8, 3, 8 } } },
                { 4, new[] { new[] { 3, 5, 4, 5 }, new[] { 4, 5, 4, 6 } } },
                { 5, new[] { new[] { 4, 4, 4, 5 }, new[] { 4, 4, 4, 5 } } },
                { 6, new[] { new[] { 4, 6, 4, 5 } } },
                { 10, new[] { new[] { 4, 4, 4, 5 } } },
            };
            foreach (var entry in stages)
            {
                using (var play = new Play())
                {
                    // Stage n is entered with n - 1 entries in puzzleList, so its own tutorial
                    // runs.
                    StageModeManager stage = EnterStage(play, entry.Key, () => SaveData.Instance.puzzleList = Enumerable.Repeat(1, entry.Key - 1).ToList());
                    BlockManager board = stage.blockManager;
                    foreach (int[] pair in entry.Value)
                    {
                        // Only the tutorial's pair can be caught; the board is no dead end meanwhile.
                        WaitUntil(() => board.CheckFree(true) && board.hintBlockA == board.blocks[pair[1], pair[0]]);
                        // During a tutorial catchForgive stays off, and the stage has not ended.
                        Assert.False(board.blocks[0, 0].catchForgive || stage.resultFlag);
                        // Each pair is x1, y1, x2, y2, which is Drag's argument order.
                        Drag(board, pair[0], pair[1], pair[2], pair[3]);
                        WaitUntil(() => board.CheckFree(true));
                    }
                    // Stage 6's second message closes on a tap; then every tutorial is over and pause is back.
                    Player.Commands.Run(new StringReader("tap 360 1250"));
                    // Each forced swap costs exactly one move: restTouchTotal minus the number of
                    // pairs.
                    Assert.Equal(stage.restTouchTotal - entry.Value.Length, stage.restTouch);
                    Assert.True(board.blocks[0, 0].catchForgive);
                    // After the tutorials the hint delay is 5 seconds.
                    Assert.Equal(5f, board.hintTime);
                    Assert.False(stage.resultFlag);
                    // pauseButton is read by reflection from the scene's Tutorial.
                    Assert.True(Play.Get<UnityEngine.UI.Button>(Play.Find<Tutorial>(), "pauseButton").interactable);
                }
            }
        }

        [Fact]
        public void ItemTutorialsShowTheirMessageWithoutTheFilter()
        {
            foreach (int number in new[] { 8, 9 })
            {
                using (var play = new Play())
                {
                    // Stage n is entered with n - 1 entries in puzzleList, so its item tutorial
                    // opens.
                    EnterStage(play, number, () => SaveData.Instance.puzzleList = Enumerable.Repeat(1, number - 1).ToList());
                    Engine.Wait(1f);
                    Tutorial tutorial = Play.Find<Tutorial>();
                    Assert.True(tutorial.messageWindow.openFlag);
                    // The message window is open without the menu filter behind it.
                    Assert.False(tutorial.menuFilter.activeSelf);
                }
            }
        }

        [Fact]
        public void RetryFromTheMenuReloadsTheStageItCameFrom()
        {
            using (var play = new Play())
            {
                // Stage 2 with its TimeTotal left as loaded.
                StageModeManager stage = EnterStage(play, 2, TutorialsDone);
                stage.OpenMenuWindow();
                // Retry from the opened menu, then three seconds for the scene to reload.
                stage.RetryMenu();
                Engine.Wait(3f);

                Assert.Equal("PuzzleStage", SceneManager.GetActiveScene().name);
                // A new StageModeManager is in the scene, and its gauge starts at 60 seconds,
                // stage 2's full time.
                Assert.NotSame(stage, Play.Find<StageModeManager>());
                Assert.Equal(60f, Play.Find<StageModeManager>().timeGauge.restTime);
            }
        }
    }
}
