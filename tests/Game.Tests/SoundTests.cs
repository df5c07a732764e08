using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SoundTests
    {
        [Fact]
        public void MuteAndVolumeAreKeptAndAppliedToTheNextManager()
        {
            using (var play = new Play(server: false))
            {
                SoundManager.Mute.Bgm = true;
                SoundManager.Volume.Bgm = 0.25f;
                // Mute and volume are set before the restart, so the new manager can only get them
                // from what the restart kept.
                play.Restart();

                new GameObject("Sound").AddComponent<SoundManager>();
                AudioSource bgm = Object.FindObjectsOfType<AudioSource>().Single(s => s.name == "Bgm");
                Assert.True(bgm.mute);
                Assert.Equal(0.25f, bgm.volume);
            }
        }
    }
}
