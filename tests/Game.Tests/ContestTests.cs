using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ContestTests
    {
        /// <summary>
        /// Contest select: the first contest opens its theme, the next is locked behind it; another
        /// player is offered as partner, chosen on the server, and the contest starts for a heart.
        /// </summary>
        [Fact]
        public void ContestSelectChoosesAPartnerAndStarts()
        {
            using (var play = new Play())
            {
                Prepare(play);
                play.Load("ContestSelect");
                Engine.Wait(1f);
                int heart = SaveData.Instance.heart;

                var manager = Play.Find<ContestSelectManager>();
                var nodes = Play.Get<List<ContestSelectStageNode>>(manager, "stageNodeList");
                // The second contest stays locked until the first holds a rank of bronze or
                // better, so only the lock window opens.
                nodes[1].Click();
                Assert.True(Play.Get<Window>(manager, "lockWindow").openFlag);
                Assert.Equal("t2401t241", Play.Get<Text>(manager, "lockText").text);
                nodes[0].Click();
                Assert.True(Play.Get<Window>(manager, "themeWindow").openFlag);

                manager.OpenFriend();
                Engine.Wait(1f);
                var friends = Play.Get<List<ContestSelectFriendNode>>(manager, "friendList");
                // Only the rival registered in Prepare is offered.
                Assert.Single(friends, f => f.gameObject.activeSelf);
                Assert.Equal("Rival", friends[0].profile.name);
                friends[0].Click();
                manager.ClickSTart();
                Engine.Wait(3f);

                Assert.Equal("ContestStage", SceneManager.GetActiveScene().name);
                // Starting costs one heart, and the chosen partner's user id 2 reaches the server
                // store.
                Assert.Equal(heart - 1, SaveData.Instance.heart);
                Assert.Equal(1, ContestStageManager.mstContest.id);
                Assert.Equal("Rival", ContestStageManager.profile.name);
                Assert.Contains("\"userId\":2", File.ReadAllText(Path.Combine(play.DataFolder, "server", "store.json")));
            }
        }

        /// <summary> A rewarded video gives a heart, then waits four hours. </summary>
        [Fact]
        public void VideoGivesAHeartThenWaits()
        {
            using (var play = new Play())
            {
                Prepare(play);
                play.Load("ContestSelect");
                Engine.Wait(1f);
                int heart = SaveData.Instance.heart;

                var manager = Play.Find<ContestSelectManager>();
                manager.OpenVideo();
                Engine.Wait(1f);
                manager.OpenVideo();
                Assert.True(Play.Get<Window>(manager, "videoStartWindow").openFlag);
                manager.StartVideo();
                Engine.Frames(2);
                // The heart comes at once, and the button stays disabled through the wait.
                Assert.Equal(heart + 1, SaveData.Instance.heart);
                Assert.False(Play.Get<Button>(manager, "videoButton").interactable);
            }
        }

        /// <summary>
        /// The contest stage: two cats, the partner's cat, two toys, wall and floor, all of the
        /// theme's element: charm 330 and bonus 590 reach gold; the rank is saved, the first clear
        /// pays 550 coins, and the select screen comes back on this contest with the next unlocked.
        /// </summary>
        [Fact]
        public void ContestStageJudgesThePhotoAndSavesTheRank()
        {
            using (var play = new Play())
            {
                Prepare(play);
                int coin = SaveData.Instance.coin;
                // The stage scene reads these statics on load, as the select screen sets them when
                // starting.
                ContestStageManager.mstContest = MstData.GetMstContest(1);
                ContestStageManager.profile = new FriendWindow.TblUserProfileDto { user_id = 2, name = "Rival", cat_no = 1 };
                play.Load("ContestStage");

                PlayContest(1, 13);
                var result = Play.Find<ContestStageResultWindow>();
                Assert.Equal("330", Play.Get<Text>(result, "charmText").text);
                Assert.Equal("+590", Play.Get<Text>(result, "bonusText").text);
                // Worked number: 330 charm + 590 bonus = 920, a gold rank paying 550 first-clear
                // coins.
                Assert.Equal("920", Play.Get<Text>(result, "totalText").text);
                Assert.Equal("+550", Play.Get<Text>(result, "coinText").text);
                Assert.Equal((int)Rank.Gold, SaveData.Instance.GetContestRank(1));
                Assert.Equal(coin + 550, SaveData.Instance.coin);

                // The rank is saved first, so the select screen it returns to finds it and unlocks
                // the next contest.
                SaveData.Instance.SaveAllData();
                Play.Find<ContestStageManager>().ClickReturn();
                Engine.Wait(3f);
                Assert.Equal("ContestSelect", SceneManager.GetActiveScene().name);
                var manager = Play.Find<ContestSelectManager>();
                Assert.True(Play.Get<Window>(manager, "themeWindow").openFlag);
                Assert.False(Play.Get<List<ContestSelectStageNode>>(manager, "stageNodeList")[1].isLock);
            }
        }

        /// <summary>
        /// Below bronze (contest 33: charm 410 and bonus 670 under 1374): no rank, no coins, the next
        /// contest stays locked, and the select screen comes back on level 2. A second gold pays no
        /// first-clear coins.
        /// </summary>
        [Fact]
        public void RankBelowBronzeUnlocksNothingAndFirstCoinsComeOnce()
        {
            using (var play = new Play())
            {
                Prepare(play);
                // Contest 32 is given a rank, as a player reaching 33 would have.
                SaveData.Instance.SetContestRank(32, (int)Rank.Bronze);
                SaveData.Instance.SaveAllData();
                int coin = SaveData.Instance.coin;
                ContestStageManager.mstContest = MstData.GetMstContest(33);
                ContestStageManager.profile = null;
                play.Load("ContestStage");
                // Toy 49 is added: 410 + 670 = 1080, below the 1374 needed for bronze.
                PlayContest(1, 13, 49);
                Assert.Equal((int)Rank.Participation, SaveData.Instance.GetContestRank(33));
                Assert.Equal(coin, SaveData.Instance.coin);

                SaveData.Instance.SaveAllData();
                Play.Find<ContestStageManager>().ClickReturn();
                Engine.Wait(3f);
                var manager = Play.Find<ContestSelectManager>();
                Assert.Equal("l2", Play.Get<Text>(manager, "levelText").text);
                var nodes = Play.Get<List<ContestSelectStageNode>>(manager, "stageNodeList");
                Assert.True(nodes.Find(n => n.mstContest.id == 34).isLock);

                // Gold is already held on contest 1, so this clear pays 50 instead of the
                // first-clear 550. Contest 33 left the coins unchanged before it.
                SaveData.Instance.SetContestRank(1, (int)Rank.Gold);
                ContestStageManager.mstContest = MstData.GetMstContest(1);
                ContestStageManager.profile = new FriendWindow.TblUserProfileDto { user_id = 2, name = "Rival", cat_no = 1 };
                SaveData.Instance.SaveAllData();
                play.Load("ContestStage");
                PlayContest(1, 13);
                Assert.Equal(coin + 50, SaveData.Instance.coin);
                Play.Find<ContestStageManager>().ClickReturn();
                Engine.Wait(3f);
            }
        }

        /// <summary>
        /// The photo shared: a pad point for each of the first five shares a day, then none.
        /// </summary>
        [Fact]
        public void PhotoSharePaysAPadPointWhileUnderFiveADay()
        {
            using (var play = new Play())
            {
                Prepare(play);
                // Four shares are already paid today. The next share is the fifth and pays; the
                // sixth does not, though the count still rises.
                SaveData.Instance.shareContestCaptureRewardCount = 4;
                SaveData.Instance.SaveAllData();
                ContestStageManager.mstContest = MstData.GetMstContest(1);
                ContestStageManager.profile = null;
                play.Load("ContestStage");
                var stage = Play.Find<ContestStageManager>();
                Window shareDone = Play.Get<Window>(Play.Find<ShareResultWindow>(), "resultWindow");
                int padPoint = SaveData.Instance.padPoint;
                stage.ClickCapture();
                Engine.Wait(1f);

                stage.ClickCaptureShareButton();
                Engine.Wait(1f);
                // Closing the share result is what pays the point.
                shareDone.Close();
                Engine.Wait(1f);
                Assert.Equal(padPoint + 1, SaveData.Instance.padPoint);
                Assert.Equal(5, SaveData.Instance.shareContestCaptureRewardCount);
                // The shared image is written to the twitter folder.
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(play.DataFolder, "twitter")));

                stage.ClickCaptureShareButton();
                Engine.Wait(1f);
                shareDone.Close();
                Engine.Wait(1f);
                Assert.Equal(padPoint + 1, SaveData.Instance.padPoint);
                Assert.Equal(6, SaveData.Instance.shareContestCaptureRewardCount);
            }
        }

        /// <summary>
        /// A player with the main tutorial over, three cats 1 (elements 1 and 7), toys 1, 13 and 49,
        /// wall 241 and floor 243 (all element 1), and a rival on the server.
        /// </summary>
        private static void Prepare(Play play)
        {
            play.Load("Title");
            Engine.Wait(1f);
            SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
            SaveData.Instance.contestTutorial = (int)ContestTutorial.Phase.Finish;
            // Three cats of number 1, all of which PlayContest picks.
            SaveData.Instance.AddNewCat(1);
            SaveData.Instance.AddNewCat(1);
            SaveData.Instance.AddNewCat(1);
            foreach (int id in new[] { 1, 13, 49, 241, 243 })
            {
                SaveData.Instance.AddNewBuilding(id);
            }
            SaveData.Instance.SaveAllData();
            using (var client = new HttpClient())
            {
                // A second account is registered straight over HTTP, so the server has another
                // player to offer.
                var form = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("generateId", "rival") });
                client.PostAsync(play.Server.BaseUrl + "/User/Register", form).Wait();
            }
            // The server is stopped while its store is edited, then started again on the edited
            // file. users[1] is that second account, user id 2 in the asserts.
            play.Server.Dispose();
            string store = Path.Combine(play.DataFolder, "server", "store.json");
            JsonNode data = JsonNode.Parse(File.ReadAllText(store));
            data["users"][1]["name"] = "Rival";
            File.WriteAllText(store, data.ToJsonString());
            play.StartServer();
        }

        /// <summary>
        /// Picks cats, toys, wall and floor in the theme, takes the photo and opens the judging,
        /// played to its end.
        /// </summary>
        private static void PlayContest(params int[] toys)
        {
            var stage = Play.Find<ContestStageManager>();
            var theme = Play.Get<ContestStageThemeWindow>(stage, "themeWindow");
            var catWindow = Play.Get<CatVisualDictionaryWindow>(theme, "catVisualDictionaryWindow");
            // Every owned cat of number 1 is picked.
            foreach (UserCatData cat in SaveData.Instance.GetUserCatDataFromCatNo(1))
            {
                catWindow.ClickIdentityIcon(MstData.GetMstCat(1), cat);
            }
            foreach (int id in toys)
            {
                // The first owned copy of each toy is used.
                theme.AddSelectBuilding(MstData.GetMstBuilding(id), SaveData.Instance.GetUserBuildingDataList(id)[0]);
            }
            // 241 goes to back slot 1 and 243 to back slot 2.
            theme.UpdateBack(MstData.GetMstBuilding(241), 1);
            theme.UpdateBack(MstData.GetMstBuilding(243), 2);

            stage.ClickDecision();
            stage.ClickCapture();
            Engine.Wait(1f);
            Assert.NotNull(Play.Get<RawImage>(stage, "captureImage").texture);
            stage.ClickResult();
            // Fifteen seconds let the judging play out. The active button object marks its end.
            Engine.Wait(15f);
            Assert.True(Play.Get<GameObject>(Play.Find<ContestStageResultWindow>(), "buttonObject").activeSelf);
        }
    }
}
