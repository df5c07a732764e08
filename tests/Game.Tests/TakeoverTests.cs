using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TakeoverTests
    {
        [Fact]
        public void PasswordRegisteredOnOneDeviceMovesTheAccountToAnother()
        {
            using (var play = new Play())
            {
                play.Load("Title");
                // Kept before the delete so the transfer can be checked against the old account.
                string oldId = SaveData.PublicId;
                string oldFriendId = SaveData.FriendId;
                var register = Play.Find<TakeoverRegisterWindow>();
                register.Open();
                // Two frames pass before the fields are filled, letting the window finish opening.
                Engine.Frames(2);
                Play.Get<InputField>(register, "passwordInputField").text = "abcd1";
                Play.Get<InputField>(register, "confirmInputField").text = "abcd1";
                register.ClickRegister();
                Engine.Frames(2);
                Assert.Equal("t382", Play.Get<Text>(register, "infoText").text);

                // A new device: the old one's data is gone, the server's records stay.
                Play.Find<TitleManager>().ClickDelete();
                play.Restart();
                play.Load("Title");
                // A different id proves the delete made a fresh user, so the transfer below really
                // moves an account.
                Assert.NotEqual(oldId, SaveData.PublicId);

                var transfer = Play.Find<TakeoverTransferWindow>();
                transfer.Open();
                Engine.Frames(2);
                Play.Get<InputField>(transfer, "serialInputField").text = oldId;
                // A wrong password comes first: the failure must leave the window usable for a
                // second try.
                Play.Get<InputField>(transfer, "passwordInputField").text = "abcd2";
                transfer.ClickOK();
                Engine.Frames(2);
                Assert.Equal("t383", Play.Get<Text>(transfer, "failedText").text);

                Play.Get<InputField>(transfer, "passwordInputField").text = "abcd1";
                transfer.ClickOK();
                Engine.Frames(2);
                Assert.True(Play.Get<Window>(transfer, "successWindow").openFlag);
                // The moved id is kept in prefs under this key, and the restart below must then
                // log in as it.
                Assert.Equal(oldId, PlayerPrefs.GetString("JALNEDOR.Takeover.Name"));

                // The next start logs in as the moved account.
                play.Restart();
                play.Load("Title");
                Assert.Equal(oldId, SaveData.PublicId);
                Assert.Equal(oldFriendId, SaveData.FriendId);
            }
        }

        /// <summary>
        /// A uid kept on the device that the server no longer knows still lets both windows open.
        /// </summary>
        [Fact]
        public void WindowsOpenWhenTheServerDoesNotKnowTheKeptUid()
        {
            using (var play = new Play())
            {
                play.Load("Title");
                // Set only after Title has loaded, so startup runs normally and just the windows
                // meet the unknown uid.
                PlayerPrefs.SetString("JALNEDOR.Takeover.Uid", "unknown");
                var register = Play.Find<TakeoverRegisterWindow>();
                register.Open();
                var transfer = Play.Find<TakeoverTransferWindow>();
                transfer.Open();
                Engine.Frames(2);
                Assert.True(Play.Get<Window>(register, "window").openFlag);
                Assert.True(Play.Get<Window>(transfer, "takeoverWindow").openFlag);
            }
        }
    }
}
