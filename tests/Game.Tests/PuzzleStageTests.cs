using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class PuzzleStageTests
    {
        /// <summary>
        /// Boots (master data from the server stand-in) and enters the stage as the ready window does.
        /// </summary>
        private static StageModeManager EnterStage(Play play, int stage)
        {
            play.Load("AssetLoad");
            Engine.Wait(10f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            WorldManager.SetStageNumber(stage);
            play.Load("PuzzleStage");
            Engine.Frames(30);
            return Play.Find<StageModeManager>();
        }

        /// <summary>
        /// Screen point of a cell: the board is centred, 80 px a cell on the 720x1280 screen.
        /// </summary>
        private static string Cell(BlockManager board, int x, int y)
        {
            Vector3 p = board.eyeCamera.WorldToScreenPoint(board.blocks[y, x].transform.position);
            return (int)p.x + " " + (int)p.y;
        }

        private static void Drag(BlockManager board, int x1, int y1, int x2, int y2)
        {
            Player.Commands.Run(new StringReader("drag " + Cell(board, x1, y1) + " " + Cell(board, x2, y2)));
        }

        [Fact]
        public void SwapMakingALineOfThreeReleasesItScoresAndRefills()
        {
            using (var play = new Play())
            {
                StageModeManager stage = EnterStage(play, 1);
                BlockManager board = stage.blockManager;
                Block[] line = { board.blocks[5, 3], board.blocks[5, 4], board.blocks[4, 5] };

                // Stage 1 lays out colour 1 at (3,5), (4,5) and (5,4): moving (5,4) down makes the line.
                Drag(board, 5, 4, 5, 5);
                Engine.Wait(0.6f);

                // The line left, the blocks above fell into it and the released ones came back on top.
                Assert.Equal(9, stage.restTouch);
                Assert.Equal(30, stage.score.currentValue);
                Assert.DoesNotContain(board.blocks[5, 3], line);
                Assert.DoesNotContain(board.blocks[5, 4], line);
                Assert.DoesNotContain(board.blocks[5, 5], line);
                Assert.Contains(board.blocks[0, 3], line);
                Assert.Contains(board.blocks[0, 4], line);
                Assert.Contains(board.blocks[0, 5], line);

                Engine.Wait(3f);
                Assert.True(board.CheckFree(true));
                Assert.Equal(81, board.blocks.Cast<Block>().Distinct().Count(b => b.status == Block.Status.Wait && !b.releaseFlag));
            }
        }
    }
}
