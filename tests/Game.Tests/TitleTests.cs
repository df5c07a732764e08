using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TitleTests
    {
        [Fact]
        public void BackKeyOpensTheExitDialogAndTwitterOpensTheOfficialPage()
        {
            // These steps need no server.
            using (var play = new Play(server: false))
            {
                play.Load("Title");
                Input.PressKey(KeyCode.Escape);
                // A one-second wait, not a frame count, gives the dialog time to open.
                Engine.Wait(1f);
                // Any open window is not enough; it must be the one under ExitDialog.
                Assert.Contains(Object.FindObjectsOfType<Window>(), w => w.openFlag && w.transform.parent.GetComponent<ExitDialog>() != null);
                Play.Find<ExitDialog>().ClickExit();
                Assert.True(Engine.QuitRequested);

                Play.Find<TitleManager>().ClickTwitterIcon();
                Assert.Contains("OpenURL: https://twitter.com/example_app", play.Log);
            }
        }

        [Fact]
        public void BundleDemoLoadsFromTheLocalServerAndShowsEverySprite()
        {
            using (var play = new Play())
            {
                play.Load("AssetBundleSample");
                Engine.Frames(5);
                Assert.Contains(Object.FindObjectsOfType<Text>(), t => t.text == "Success : 1");
                string[] icons = Object.FindObjectsOfType<Image>().Where(i => i.sprite != null).Select(i => i.sprite.name).ToArray();
                // Every listed name must be among the shown sprites; other sprites may appear too.
                Assert.Subset(icons.ToHashSet(), new[] { "Wall", "hamster_3_16", "hamster_5_23", "hamster_1_7", "hamster_1_8", "Monster1", "Monster2", "Monster3" }.ToHashSet());
            }
        }
    }
}
