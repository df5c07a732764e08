using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootAppliesNewerMasterDataAndReachesTitle()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            CopyFolder(Path.Combine(AppContext.BaseDirectory, "GameServerData"), data);
            // This serves level 31 at version 1. "1850[spl]530" must come out as exp 1850 and
            // charm 530 once boot has applied it.
            File.WriteAllText(Path.Combine(data, "mst", "9.json"), "[{\"id\":31,\"data\":\"1850[spl]530\",\"version\":1,\"need_app_ver\":0}]");

            using (var play = new Play(serverData: data))
            {
                play.Load("AssetLoad");
                // Ten seconds allow for the download and the switch to Title.
                Engine.Wait(10f);

                Assert.Equal("Title", SceneManager.GetActiveScene().name);
                Assert.Equal(1, PlayerPrefs.GetInt("AssetLoadManager.DataVersionKey.CatLevel"));
                MstCatLevel level = MstData.CatLevelList.Find(l => l.level == 31);
                Assert.Equal(1850, level.exp);
                Assert.Equal(530, level.charm);

                SoundManager.PlaySe("Cry");
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "Cry" && s.isPlaying);
            }
        }

        [Fact]
        public void BootWithTheServerDownOffersRetry()
        {
            using (var play = new Play(server: false))
            {
                play.Load("AssetLoad");
                Engine.Wait(3f);
                Assert.Equal("AssetLoad", SceneManager.GetActiveScene().name);
                Assert.Contains(Window.FindObjectsOfType<Window>(), w => w.openFlag);

                // The server comes up before the retry, so the retry boots through to Title.
                play.StartServer();
                Play.Find<AssetLoadManager>().ClickRetry();
                Engine.Wait(10f);
                Assert.Equal("Title", SceneManager.GetActiveScene().name);
            }
        }

        /// <summary>
        /// Every file is copied under the same relative path. File.Copy throws on an existing
        /// target, so the destination must be new.
        /// </summary>
        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
