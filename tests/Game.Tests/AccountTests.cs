using System;
using System.IO;
using System.Linq;
using JALNEDOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Title with the game server stand-in, once the login and the general list have been answered.
        /// </summary>
        private static Play Title(string serverData = null)
        {
            // The flag is static, so it outlives earlier tests in the same process. Clearing it
            // gives every title load the same start.
            MarketInduction.ShowFlg = false;
            var play = new Play(serverData: serverData);
            play.Load("Title");
            // Three frames cover the login reply and the general list requested after it. The
            // asserts on served values need both.
            Engine.Frames(3);
            return play;
        }

        private static string StoreJson(Play play)
        {
            // This is the server's own store. Tests read it to see what the game sent.
            return File.ReadAllText(Path.Combine(play.DataFolder, "server", "store.json"));
        }

        #region General settings

        [Fact]
        public void GeneralListAfterLoginReachesExitDialogTwitterMailAndRateSettings()
        {
            using (var play = Title())
            {
                // Escape on the title opens the exit dialog.
                Input.PressKey(KeyCode.Escape);
                Engine.Frames(2);
                var exit = Play.Find<ExitDialog>();
                Assert.True(Play.Get<GameObject>(exit, "urlButton").activeSelf);
                // 280 is the frame height expected while the URL button shows.
                Assert.Equal(280, Play.Get<RectTransform>(exit, "frame").sizeDelta.y);
                exit.UrlButtonOpen();
                // Either news address is accepted.
                Assert.Contains(play.Log, l => l == "OpenURL: https://www.example.com/news" || l == "OpenURL: https://www.example.com/new");

                Play.Find<TitleManager>().ClickTwitterIcon();
                Assert.Contains("OpenURL: https://twitter.com/example_app_jp", play.Log);
                // These values are the ones the served general list carries.
                Assert.Equal("support@server.example", FeedBackManager.MailAddress);
                Assert.Equal(3, GeneralController.RateDialogShowCount);
                Assert.Equal(1, GeneralController.RateDialogShowWin);
            }
        }

        #endregion

        #region Update prompt

        [Fact]
        public void NewerServedVersionOpensTheUpdatePromptWhichLeadsToTheStore()
        {
            using (var play = Title())
            {
                var market = Play.Find<MarketInduction>();
                // The served data names a newer version than the app, so the prompt opens with its
                // close button.
                Assert.True(Play.Get<Window>(market, "window").openFlag);
                Assert.Equal("アップデート", Play.Get<Text>(market, "titleText").text);
                Assert.True(Play.Get<GameObject>(market, "closeButton").activeSelf);

                market.YesButton();
                Assert.Contains(play.Log, l => l.StartsWith("OpenURL: market://details?id="));
                // Declining closes the prompt.
                market.NoButton();
                Assert.False(Play.Get<Window>(market, "window").openFlag);
            }
        }

        [Fact]
        public void EqualServedVersionOpensNoPromptAndAForcedOneHidesClose()
        {
            // Each test gets a fresh temp copy, so edits never reach the shared GameServerData
            // folder and File.Copy never meets an existing file.
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            CopyFolder(Path.Combine(AppContext.BaseDirectory, "GameServerData"), data);
            string general = Path.Combine(data, "account", "general.json");
            // The served version becomes the app's version plus ".0", which must count as equal.
            // Raising int3 from 0 to 1 is what hides the close button below. Both Replace calls
            // need the served file's exact spacing, or nothing changes.
            File.WriteAllText(general, File.ReadAllText(general).Replace("\"1.0.1\"", "\"" + Application.version + ".0\"")
                .Replace("\"int1\": 1, \"int2\": 0, \"int3\": 0", "\"int1\": 1, \"int2\": 0, \"int3\": 1"));
            using (var play = Title(data))
            {
                var market = Play.Find<MarketInduction>();
                Assert.Contains("[Log] 更新なし", play.Log);
                Assert.False(Play.Get<Window>(market, "window").openFlag);
                Assert.False(Play.Get<GameObject>(market, "closeButton").activeSelf);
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

        #endregion

        #region Campaign dialog

        [Fact]
        public void CampaignShowsOnTitleAndYesOpensItsPageOnce()
        {
            // Another spot's campaign first, and a second one of the title's spot after the first.
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            CopyFolder(Path.Combine(AppContext.BaseDirectory, "GameServerData"), data);
            string list = Path.Combine(data, "account", "incentive.json");
            // Replace changes every occurrence. The file must hold exactly one "[" and end its
            // list with "}" then "\n]" (LF line endings), or the inserts land elsewhere or not at
            // all. The result has id 9 of spot 1 first and id 2 of spot 0 last.
            File.WriteAllText(list, File.ReadAllText(list).Replace("[", "[ { \"id\": 9, \"spot\": 1, \"title\": \"他\" },")
                .Replace("}\n]", "},\n { \"id\": 2, \"spot\": 0, \"title\": \"次\" }\n]"));
            using (var play = Title(data))
            {
                var incentive = Play.Find<IncentiveManager2>();
                GameObject dialog = Play.Get<GameObject>(incentive, "incentiveDialog");
                Assert.Equal("キャンペーン", Play.Get<Text>(incentive, "titleText").text);
                Assert.Equal("見る", Play.Get<Text>(incentive, "yesButtonText").text);

                // No closes the dialog without using the campaign, so it shows again after the
                // restart below.
                incentive.No();
                Assert.False(dialog.activeSelf);

                play.Restart();
                play.Load("Title");
                incentive = Play.Find<IncentiveManager2>();
                Assert.Equal("キャンペーン", Play.Get<Text>(incentive, "titleText").text);
                // Yes opens the page. After the next restart the following spot-0 entry shows
                // instead, and the spot-1 entry never appears on the title.
                incentive.Yes();
                Assert.Contains("OpenURL: https://www.example.com/campaign", play.Log);
                Assert.False(Play.Get<GameObject>(incentive, "incentiveDialog").activeSelf);

                play.Restart();
                play.Load("Title");
                Assert.Equal("次", Play.Get<Text>(Play.Find<IncentiveManager2>(), "titleText").text);
            }
        }

        #endregion

        #region Rate prompt

        [Fact]
        public void RatePromptAfterServedCountSendsTheWrittenFeedback()
        {
            using (var play = Title())
            {
                // With 2 counts already saved, this check reaches the served RateDialogShowCount
                // of 3.
                SaveData.Instance.appRateCount = 2;
                var rate = Play.Find<SecondRateDialog>();
                // All three dialogs start hidden, so the asserts see only what RateCheck and the
                // buttons open.
                foreach (string dialog in new[] { "dialog1", "dialog2", "dialog3" })
                {
                    Play.Get<GameObject>(rate, dialog).SetActive(false);
                }
                Assert.True(rate.RateCheck(true));
                Assert.True(Play.Get<GameObject>(rate, "dialog1").activeSelf);

                rate.Dialognegative1();
                Assert.True(Play.Get<GameObject>(rate, "dialog2").activeSelf);
                rate.DialogPositive2();
                // With the input still empty, the second dialog stays open.
                Assert.True(Play.Get<GameObject>(rate, "dialog2").activeSelf);
                Play.Get<InputField>(rate, "inputField").text = "More stages please";
                rate.DialogPositive2();
                // The feedback is posted, and two frames let the server store it.
                Engine.Frames(2);
                Assert.True(Play.Get<GameObject>(rate, "dialog3").activeSelf);
                Assert.Contains("\"comment\":\"More stages please\"", StoreJson(play));
            }
        }

        [Fact]
        public void RateCheckCountsOncePerDialogNeedsAClearUnlessWinIsZeroAndShowsOnce()
        {
            using (var play = new Play(server: false))
            {
                try
                {
                    // A count of -1 turns the prompt off: it neither shows nor counts.
                    GeneralController.RateDialogShowCount = -1;
                    play.Load("Title");
                    Assert.False(Play.Find<SecondRateDialog>().RateCheck(true));
                    Assert.Equal(0, SaveData.Instance.appRateCount);

                    // Each result screen holds a new dialog; the count is saved by the scene change.
                    Func<SecondRateDialog> next = () =>
                    {
                        SaveData.Instance.SaveAllData();
                        play.Load("Title");
                        return Play.Find<SecondRateDialog>();
                    };
                    GeneralController.RateDialogShowCount = 2;
                    GeneralController.RateDialogShowWin = 1;
                    Assert.False(next().RateCheck(true));
                    var rate = next();
                    // Calls on the same dialog add one count at most, so the total here is 2.
                    Assert.False(rate.RateCheck(false));
                    Assert.False(rate.RateCheck(true));
                    Assert.Equal(2, SaveData.Instance.appRateCount);

                    // With win 0 no clear is needed. The dialog after that shows nothing, since
                    // the prompt shows once.
                    GeneralController.RateDialogShowWin = 0;
                    Assert.True(next().RateCheck(false));
                    Assert.False(next().RateCheck(true));
                }
                finally
                {
                    // These statics outlive the test. They are restored so later tests don't start
                    // with 2 and 0.
                    GeneralController.RateDialogShowCount = -1;
                    GeneralController.RateDialogShowWin = 1;
                }
            }
        }

        #endregion

        #region Feedback mail

        [Fact]
        public void MailerOpensAMailToTheServedAddressWithTheChosenTopic()
        {
            using (var play = Title())
            {
                var feedBack = Play.Find<FeedBackManager>();
                feedBack.Open();
                Play.Get<Dropdown>(feedBack, "dropdown").value = 1;
                feedBack.DropDownChange();
                // The chosen topic stays when the mailer is opened again.
                feedBack.Open();
                Play.Get<InputField>(feedBack, "gmailInputField").text = "cat.fan@yahoo.co.jp";
                feedBack.OpenMailer();
                string mail = play.Log.Single(l => l.StartsWith("OpenURL: mailto:"));
                Assert.StartsWith("OpenURL: mailto:support@server.example?subject=", mail);
                Assert.Contains(Uri.EscapeDataString("【t123】"), mail);
                Assert.Contains("body=t367", mail);
                Assert.Contains("cat.fan%40gmail.com", mail);
                // The body line is "ID", seven spaces, ": " and the public id, all
                // percent-escaped.
                Assert.Contains("ID%20%20%20%20%20%20%20%3A%20" + SaveData.PublicId, mail);
            }
        }

        [Fact]
        public void MailerRefusesEmptyPlaceholderOrNoLocalPartAndHidesTheErrorAfterTwoSeconds()
        {
            using (var play = new Play(server: false))
            {
                play.Load("Title");
                var feedBack = Play.Find<FeedBackManager>();
                feedBack.Open();
                var input = Play.Get<InputField>(feedBack, "gmailInputField");
                GameObject error = Play.Get<Text>(feedBack, "errorLabel").gameObject;
                // Each input is refused with the error shown, and the error stays up across the
                // three tries.
                foreach (string text in new[] { string.Empty, "t121", "@gmail.com" })
                {
                    input.text = text;
                    feedBack.OpenMailer();
                    Assert.True(error.activeSelf);
                }
                // This waits just past the two seconds after which the error hides.
                Engine.Wait(2.1f);
                Assert.False(error.activeSelf);
                Assert.DoesNotContain(play.Log, l => l.StartsWith("OpenURL"));
            }
        }

        #endregion

        #region Referrer and attribution

        [Fact]
        public void InstallReferrerIsSentOnceAndAttributionKnowsTheUser()
        {
            try
            {
                // The referrer is set before boot. Boot sends it and clears it.
                ReferrerReceiver.ReferrerType = "7";
                using (var play = Title())
                {
                    Assert.Null(ReferrerReceiver.ReferrerType);
                    Assert.Contains("\"referrerType\":\"7\"", StoreJson(play));

                    // A new referrer after a restart is kept but not sent: only the first one
                    // reaches the server.
                    ReferrerReceiver.ReferrerType = "8";
                    play.Restart();
                    play.Load("Title");
                    Engine.Frames(3);
                    Assert.Equal("8", ReferrerReceiver.ReferrerType);
                    Assert.DoesNotContain("\"referrerType\":\"8\"", StoreJson(play));
                    Assert.True(AppsFlyer.Initialized);
                    Assert.Equal(MainManager.User.GenerateId, AppsFlyer.CustomerUserId);
                }
            }
            finally
            {
                // The field is static, so it is cleared for other tests.
                ReferrerReceiver.ReferrerType = null;
            }
        }

        #endregion

        #region Presents and takeover demo

        [Fact]
        public void PresentsAreReceivedOnceAndMoveToTheHistory()
        {
            using (var play = Title())
            {
                string id = MainManager.User.GenerateId;
                var present = new Present();
                PresentJson list = null;
                present.LoadPresentList(id, json => list = json);
                Engine.Frames(2);
                // The served data starts with presents 1 and 2.
                Assert.Equal(new[] { 1, 2 }, list.presentList.Select(p => p.id));

                bool got = false;
                present.GetPresent(id, 1, json => got = true);
                Engine.Frames(2);
                Assert.True(got);
                present.LoadPresentList(id, json => list = json);
                Engine.Frames(2);
                Assert.Equal(new[] { 2 }, list.presentList.Select(p => p.id));
                present.LoadPresentHistoryList(id, json => list = json);
                Engine.Frames(2);
                Assert.Equal(new[] { 1 }, list.presentList.Select(p => p.id));

                bool failed = false;
                // Receiving present 1 a second time takes the failure callback.
                present.GetPresent(id, 1, null, () => failed = true);
                Engine.Frames(2);
                Assert.True(failed);
            }
        }

        [Fact]
        public void TakeoverDemoSceneRegistersAndTransfersAnAccount()
        {
            using (var play = new Play())
            {
                play.Load("TakeoverSample");
                var sample = Play.Find<TakeoverSample>();
                // These are private fields. If one is renamed, GetField returns null and SetValue
                // throws.
                typeof(TakeoverSample).GetField("_name", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(sample, "alice");
                typeof(TakeoverSample).GetField("_password", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(sample, "pass1234");
                sample.InsertData();
                Engine.Frames(2);
                sample.TransferData();
                Engine.Frames(2);
                Assert.Contains(play.Log, l => l.StartsWith("[Log] InsertDataSuccess : "));
                Assert.Contains(play.Log, l => l.StartsWith("[Log] TransferDataSuccess : "));
            }
        }

        #endregion
    }
}
