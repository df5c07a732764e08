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
    public class EventTests
    {
        /// <summary>
        /// The event top in the House: points, rank and the next reward, the reward tabs, the
        /// ranking with a rival ahead.
        /// </summary>
        [Fact]
        public void EventTopShowsPointsRankRewardsAndRanking()
        {
            using (var play = new Play())
            {
                TitleWithTheTutorialOver(play);
                Clear(play, MainManager.User.GenerateId, 1, 2);
                Clear(play, Rival(play), 1, 3);
                play.Load("House");
                Engine.Wait(1f);

                var manager = Play.Find<EventManager>();
                manager.Open();
                Engine.Wait(1f);
                Assert.Equal("200pt", Play.Get<Text>(manager, "topPointText").text);
                Assert.Equal("2nd", Play.Get<Text>(manager, "topRankText").text);
                // 100 more points to the reward at 300.
                Assert.Equal("t513100t523", Play.Get<Text>(manager, "topRewardText").text);

                manager.OpenReward();
                Engine.Frames(2);
                Assert.Equal(new[] { "100pt", "300pt", "1000pt" }, NodeTexts<EventRewardNode>(manager, "rewardNodeBase"));
                manager.ClickRewardTab((int)EventRewardManager.EventRewardType.Ranking);
                Engine.Frames(2);
                Assert.Equal(new[] { "1st～1st", "2nd～10th", "11th～100th" }, NodeTexts<EventRewardNode>(manager, "rewardNodeBase"));

                manager.OpenRanking();
                Engine.Wait(1f);
                Assert.Equal(new[] { "300pt", "200pt" }, NodeTexts<EventRankingNode>(manager, "rankingNodeBase", "pointText"));
                Assert.Equal("2nd", Play.Get<Text>(manager, "rankingRankText").text);

                // The leader's row visits the leader's house.
                var leader = Array.Find(UnityEngine.Object.FindObjectsOfType<EventRankingNode>(), n => Play.Get<Text>(n, "pointText").text == "300pt");
                leader.ClickVisit();
                Engine.Wait(3f);
                Assert.True(FriendWindow.IsVisit);
                Assert.Contains("\"visitor\":1,\"host\":2", File.ReadAllText(Path.Combine(play.DataFolder, "server", "store.json")));
                Assert.Equal("House", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                FriendWindow.IsVisit = false;
            }
        }

        /// <summary>
        /// The House chain opens the point reward reached (not the one above the points), then the
        /// stage reward; each is given once.
        /// </summary>
        [Fact]
        public void PointAndStageRewardsAreClaimedOnceInTheHouseChain()
        {
            using (var play = new Play())
            {
                TitleWithTheTutorialOver(play);
                Clear(play, MainManager.User.GenerateId, 1, 2);
                int coin = SaveData.Instance.coin;
                play.Load("House");
                Engine.Wait(2f);

                var pointWindow = Play.Find<EventPointRewardWindow>();
                Assert.True(Play.Get<Window>(pointWindow, "rewardWindow").openFlag);
                Assert.Equal(new[] { "100pt" }, NodeTexts<EventPointRewardGetNode>(pointWindow, "rewardNodeBase", "pointText"));
                pointWindow.ClickReceive();
                Engine.Wait(2f);
                Assert.Equal(coin + 500, SaveData.Instance.coin);

                var stageWindow = Play.Find<EventStageRewardWindow>();
                Assert.True(Play.Get<Window>(stageWindow, "rewardWindow").openFlag);
                stageWindow.ClickReceive();
                Engine.Wait(2f);
                Assert.Equal(coin + 800, SaveData.Instance.coin);
                Assert.Equal("1_1,7_1", EventManager.Json.userEvent.get_info);

                SaveData.Instance.SaveAllData();
                play.Load("House");
                Engine.Wait(2f);
                Assert.False(Play.Get<Window>(Play.Find<EventPointRewardWindow>(), "rewardWindow").openFlag);
                Assert.False(Play.Get<Window>(Play.Find<EventStageRewardWindow>(), "rewardWindow").openFlag);
                Assert.Equal(coin + 800, SaveData.Instance.coin);
            }
        }

        /// <summary>
        /// The reward windows keep their own GetEvent reply: with no event fetched elsewhere the
        /// pending reward still opens and the chain goes on.
        /// </summary>
        [Fact]
        public void RewardWindowOpensOnItsOwnEventReply()
        {
            using (var play = new Play())
            {
                TitleWithTheTutorialOver(play);
                Clear(play, MainManager.User.GenerateId, 1, 1);
                play.Load("House");
                Engine.Wait(2f);

                EventManager.Json = null;
                var pointWindow = Play.Find<EventPointRewardWindow>();
                Play.Get<Window>(pointWindow, "rewardWindow").openFlag = false;
                pointWindow.Initialize();
                Engine.Wait(1f);
                pointWindow.AutoOpen();
                Engine.Frames(2);
                Assert.True(Play.Get<Window>(pointWindow, "rewardWindow").openFlag);
            }
        }

        /// <summary>
        /// After the event, the House chain offers the ranking reward of the bracket holding the
        /// rank (2nd: the 2nd to 10th bracket, whatever the points), once.
        /// </summary>
        [Fact]
        public void RankingRewardIsTheBracketOfTheRank()
        {
            string data = FinishedEventData();
            using (var play = new Play(serverData: data))
            {
                TitleWithTheTutorialOver(play);
                Clear(play, MainManager.User.GenerateId, 1, 1);
                Clear(play, Rival(play), 1, 3);
                Post(play, "/Event/ReceivePointReward", "generate_id", MainManager.User.GenerateId, "reward_id", "1,7");
                SetPhase(data, "2000-01-01 00:00:00");
                int diamond = SaveData.Instance.diamond;
                play.Load("House");
                Engine.Wait(2f);

                var window = Play.Find<EventRankingRewardWindow>();
                Assert.True(Play.Get<Window>(window, "topWindow").openFlag);
                Assert.Equal("2nd", Play.Get<Text>(window, "rankText").text);
                window.ClickButton();
                Engine.Wait(2f);
                Assert.Equal(diamond + 50, SaveData.Instance.diamond);

                SaveData.Instance.SaveAllData();
                play.Load("House");
                Engine.Wait(2f);
                Assert.False(Play.Get<Window>(Play.Find<EventRankingRewardWindow>(), "topWindow").openFlag);
            }
        }

        /// <summary>
        /// From the event top to the event stages, a boost bought with diamonds, the event's puzzle
        /// stage, its clear reported (history, ClearStage: 2 stars boosted make 400 points), the
        /// reached point rewards offered, on to the next stage and back to the House.
        /// </summary>
        [Fact]
        public void EventStageFromTheTopToTheResultAndBack()
        {
            using (var play = new Play())
            {
                EnterHouse(play, 100);
                var manager = Play.Find<EventManager>();
                manager.Open();
                Engine.Wait(1f);
                manager.ClickEventStage();
                Engine.Wait(3f);
                Assert.Equal("EventSelect", SceneManager.GetActiveScene().name);

                Play.Find<EventSelectManager>().ClickStageNode(1);
                var ready = Play.Find<EventSelectReadyWindow>();
                Assert.True(Play.Get<Window>(ready, "readyWindow").openFlag);
                ready.ClickBoost(1);
                ready.ClickPlay();
                Engine.Wait(3f);
                Assert.Equal("EventStage", SceneManager.GetActiveScene().name);
                Assert.Equal(65, SaveData.Instance.diamond);
                Assert.Equal(1, EventManager.Json.GetValue((int)EventManager.MasterType.Stage));

                // The stage cleared with 2 stars, as StageModeManager reports it.
                var result = Assert.IsType<EventStageResultWindow>(Play.Find<StageModeManager>().resultWindow);
                result.gameObject.SetActive(true);
                result.OpenClear(1, 2, 1000, new List<object> { "generate_id", MainManager.User.GenerateId });
                Engine.Wait(8f);
                Assert.Equal("+400", Play.Get<Text>(result, "plusPointText").text);
                Assert.Equal("400", Play.Get<Text>(result, "totalPointText").text);
                Assert.True(Play.Get<Window>(Play.Get<EventPointRewardWindow>(result, "pointRewardWindow"), "rewardWindow").openFlag);
                Assert.Contains("\"path\":\"/History/InsertHstEventStage\",\"fields\":{\"generate_id\":[\"" + MainManager.User.GenerateId + "\"],\"event_id\":[\"1\"],\"event_stage_id\":[\"1\"]}",
                    File.ReadAllText(Path.Combine(play.DataFolder, "server", "store.json")));

                result.ClickNext();
                Engine.Wait(3f);
                Assert.Equal("EventSelect", SceneManager.GetActiveScene().name);
                Assert.Equal("Stage 2", Play.Get<Text>(Play.Find<EventSelectReadyWindow>(), "readyTitleText").text);
                Player.Commands.Run(new StringReader("key Escape"));
                Engine.Wait(3f);
                Assert.Equal("House", SceneManager.GetActiveScene().name);
            }
        }

        /// <summary>
        /// An event stage played to its clear: the result offers the point rewards reached, then the
        /// stage reward, and both pay.
        /// </summary>
        [Fact]
        public void EventStageResultPaysThePointRewardsThenTheStageReward()
        {
            using (var play = new Play())
            {
                var result = (EventStageResultWindow)EnterEventStage(play).resultWindow;
                int coin = SaveData.Instance.coin;

                Player.Commands.Run(new StringReader("drag BlockManager.hintBlockA BlockManager.hintBlockB\nwait 20"));
                Play.Get<EventPointRewardWindow>(result, "pointRewardWindow").ClickReceive();
                Engine.Wait(2f);
                Assert.Equal(coin + 500, SaveData.Instance.coin);
                var stageWindow = Play.Get<EventStageRewardWindow>(result, "stageRewardWindow");
                Assert.True(Play.Get<Window>(stageWindow, "rewardWindow").openFlag);
                Assert.Equal("Stage 1", Play.Get<Text>(Play.Get<EventPointRewardGetNode>(stageWindow, "rewardNode"), "pointText").text);
                stageWindow.ClickReceive();
                Engine.Wait(2f);
                Assert.Equal(coin + 800, SaveData.Instance.coin);
            }
        }

        /// <summary>
        /// A clear the server does not hear of opens the reconnect window; sending again records it.
        /// </summary>
        [Fact]
        public void EventStageClearFailureOffersReconnect()
        {
            using (var play = new Play())
            {
                var result = (EventStageResultWindow)EnterEventStage(play).resultWindow;
                result.gameObject.SetActive(true);
                play.Server.Dispose();
                result.OpenClear(1, 2, 1000, null);
                Engine.Wait(1f);
                Assert.True(Play.Get<Window>(result, "reconnectWindow").openFlag);

                play.StartServer();
                result.SendClearStage();
                Engine.Wait(1f);
                Assert.False(Play.Get<Window>(result, "reconnectWindow").openFlag);
                Assert.Equal(200, EventManager.Json.userEvent.point);
                Assert.Equal(2, EventSelectManager.StageNo);
            }
        }

        /// <summary> From the House into event stage 1, as its ready window's play enters it. </summary>
        private static StageModeManager EnterEventStage(Play play)
        {
            EnterHouse(play, 0);
            EventManager.Json.SetValue((int)EventManager.MasterType.Stage, 1);
            EventSelectManager.StageNo = 1;
            WorldManager.SetStageNumber(1);
            play.Load("EventStage");
            Engine.Wait(1f);
            return Play.Find<StageModeManager>();
        }

        /// <summary> On the title, the tutorial over and today's login bonuses taken. </summary>
        private static void TitleWithTheTutorialOver(Play play)
        {
            play.Load("Title");
            Engine.Wait(1f);
            SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
            SaveData.Instance.SaveAllData();
            ReceiveLoginBonuses(play);
        }

        /// <summary> Boots (the stage data comes with the masters), the tutorial over, into the House. </summary>
        private static void EnterHouse(Play play, int diamond)
        {
            play.Load("AssetLoad");
            Engine.Wait(10f);
            SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
            SaveData.Instance.diamond = diamond;
            SaveData.Instance.SaveAllData();
            ReceiveLoginBonuses(play);
            play.Load("House");
            Engine.Wait(2f);
        }

        /// <summary> The server data with an event held now, whose finish SetPhase moves. </summary>
        private static string FinishedEventData()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "GameServerData"), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(data, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "GameServerData"), file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return data;
        }

        /// <summary> Ends the event (and opens its ranking rewards) at finish. </summary>
        private static void SetPhase(string data, string finish)
        {
            string path = Path.Combine(data, "event.json");
            JsonNode eventData = JsonNode.Parse(File.ReadAllText(path));
            eventData["mstEvent"]["finish_datetime"] = finish;
            eventData["mstEvent"]["reward_datetime"] = finish;
            File.WriteAllText(path, eventData.ToJsonString());
        }

        /// <summary> Today's login bonuses taken, so the House chain goes on to the event windows. </summary>
        private static void ReceiveLoginBonuses(Play play)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "GameServerData", "mst", "13.json");
            foreach (JsonNode row in File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsArray() : new JsonArray())
            {
                Post(play, "/LoginBonus/ReceiveLoginBonus", false, "generate_id", MainManager.User.GenerateId, "id", row["id"].ToString());
            }
        }

        /// <summary> Another registered player; returns its generate id. </summary>
        private static string Rival(Play play)
        {
            Post(play, "/User/Register", "generateId", "rival");
            return "rival";
        }

        /// <summary> Stage stage cleared with rank stars by a player, as the event stage reports it. </summary>
        private static void Clear(Play play, string generateId, int stage, int rank)
        {
            Post(play, "/Event/ClearStage", "generate_id", generateId, "stage_id", stage.ToString(), "rank", rank.ToString());
        }

        private static void Post(Play play, string path, params string[] fields)
        {
            Post(play, path, true, fields);
        }

        private static void Post(Play play, string path, bool check, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            }
            using (var client = new HttpClient())
            {
                string reply = client.PostAsync(play.Server.BaseUrl + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
                if (check)
                {
                    Assert.Equal(string.Empty, JsonNode.Parse(reply)["error"].ToString());
                }
            }
        }

        /// <summary> The texts of the live copies of a node template. </summary>
        private static string[] NodeTexts<T>(Component owner, string template, string field = "valueText") where T : Component
        {
            var texts = new List<string>();
            T nodeBase = Play.Get<T>(owner, template);
            foreach (Transform child in nodeBase.transform.parent)
            {
                T node = child.GetComponent<T>();
                if (node != null && node != nodeBase && node.gameObject.activeSelf)
                {
                    texts.Add(Play.Get<Text>(node, field).text);
                }
            }
            return texts.ToArray();
        }
    }
}
