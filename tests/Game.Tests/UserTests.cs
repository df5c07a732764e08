using System.Linq;
using JALNEDOR;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UserTests
    {
        [Fact]
        public void StartRegistersOnceAndDeleteMakesANewUser()
        {
            using (var play = new Play())
            {
                play.Load("Title");
                string generateId = MainManager.User.GenerateId;
                Assert.False(string.IsNullOrEmpty(generateId));
                Assert.Matches("^[0-9]{8}$", SaveData.PublicId);
                Assert.Matches("^[0-9]{8}$", SaveData.FriendId);

                play.Restart();
                play.Load("Title");
                // An unchanged GenerateId shows the second start logged in instead of registering
                // again.
                Assert.Equal(generateId, MainManager.User.GenerateId);
                Assert.Contains(play.Log, l => l.Contains("/User/Login"));

                Play.Find<TitleManager>().ClickDelete();
                // Delete quits the app, and the restart plays the next launch.
                Assert.True(Engine.QuitRequested);
                play.Restart();
                play.Load("Title");
                Assert.NotEqual(generateId, MainManager.User.GenerateId);
            }
        }
    }
}
