/*
 * Checks that progress kept in the shared SaveData.Instance survives a restart after a scene
 * change from Title, after an application quit, and across time spent away and in play. Each test
 * works inside a Play scope: it loads Title, sets values, triggers a save, restarts, reloads Title
 * and compares.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SceneChangeWithSaveKeepsProgressOverARestart()
        {
            using (var play = new Play())
            {
                play.Load("Title");
                SaveData.Instance.coin = 777;
                SaveData.Instance.plusContinue = 2;
                // The text mixes an underscore, a space and a percent sequence, so the check shows
                // it comes back exactly as written.
                SaveData.Instance.comment = "cats_and %5F";
                SaveData.Instance.userName = "Neko_ko";
                Play.Find<TitleManager>().NextScene();
                // Gives the scene transition time to finish before the active scene is read.
                Engine.Wait(3f);
                Assert.Equal("House", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

                play.Restart();
                play.Load("Title");
                Assert.Equal(777, SaveData.Instance.coin);
                Assert.Equal(2, SaveData.Instance.plusContinue);
                Assert.Equal("cats_and %5F", SaveData.Instance.comment);
                Assert.Equal("Neko_ko", SaveData.Instance.userName);
            }
        }

        [Fact]
        public void QuitSavesWithItsTimeAndSendsTheProfile()
        {
            using (var play = new Play())
            {
                play.Load("Title");
                SaveData.Instance.coin = 555;
                SaveData.Instance.userName = "Nekoko";
                Application.Quit();
                Assert.True(Engine.QuitRequested);
                // Quitting must also write the user name into store.json in the play data folder's
                // server folder.
                Assert.Contains("Nekoko", System.IO.File.ReadAllText(System.IO.Path.Combine(play.DataFolder, "server", "store.json")));

                play.Restart();
                play.Load("Title");
                Assert.Equal(555, SaveData.Instance.coin);
                // A logout time within a minute of now shows the quit recorded it.
                Assert.True(DateTime.Now - SaveData.Instance.LogoutDateTime < TimeSpan.FromMinutes(1));
            }
        }

        [Fact]
        public void LifeRefillsForTimeAwayAndWhilePlaying()
        {
            using (var play = new Play(server: false))
            {
                play.Load("Title");
                SaveData.Instance.life = 5;
                SaveData.Instance.addLifeTimer = 100f;
                SaveData.Instance.SaveAllData();
                // Backdating the logout time by 1000 s after saving makes the restart count that
                // long away.
                PlayerPrefs.SetString("SaveData.LogOutTimeKey", DateTime.Now.AddSeconds(-1000).ToString());

                play.Restart();
                play.Load("Title");
                // 100 s left, then one point a full 300 s: 1000 s away gives 4.
                Assert.Equal(9, SaveData.Instance.life);

                // One more full refill period in play raises life from 9 to 10.
                Engine.Wait(300f);
                Assert.Equal(10, SaveData.Instance.life);
            }
        }
    }
}
