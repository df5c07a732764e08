using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FriendTests
    {
        /// <summary>
        /// Another player's device against the same server: the program started again on a data
        /// folder of that name (as the player's --data with a shared --store), the player named so,
        /// past the tutorial, saved (which sends its profile and house to the server).
        /// </summary>
        private static void Device(Play play, string name)
        {
            // Prefs are flushed so this device's prefs are written before the engine resets.
            PlayerPrefs.Flush();
            Engine.Reset();
            // Each name gets its own folder, so calling Device again with a name resumes that
            // device's save.
            Application.DataFolder = Path.Combine(play.DataFolder, name);
            play.Load("Title");
            SaveData.Instance.userName = name;
            SaveData.Instance.mainTutorial = (int)MainTutorial.Phase.Finish;
            // Saving sends the profile and house, so other devices can find this player.
            SaveData.Instance.SaveAllData();
        }

        /// <summary> The House scene's friend window, its Start's friend list answered. </summary>
        private static FriendWindow House(Play play)
        {
            play.Load("House");
            // Two frames let the friend list request from Start be answered.
            Engine.Frames(2);
            return Play.Find<FriendWindow>();
        }

        /// <summary> The live active list node of that name (a template's copies are "(Clone)"). </summary>
        private static FriendListNode[] Nodes(string name)
        {
            // Nodes are filtered by name, since the templates and their copies share the component
            // type.
            return Object.FindObjectsOfType<FriendListNode>().Where(n => n.name == name).ToArray();
        }

        private static string Information(FriendWindow friend)
        {
            return Play.Get<Text>(friend, "informationText").text;
        }

        /// <summary> Searches the friend id and sends a request to the user found. </summary>
        private static void Request(FriendWindow friend, string friendId)
        {
            friend.OpenSearch();
            Play.Get<InputField>(friend, "searchInputField").text = friendId;
            friend.UpdateSearchInputField();
            friend.ClickSearch();
            Engine.Frames(3);
            // The result window opens only when a user was found. Otherwise no request is sent,
            // and the answer is left in searchInformation.
            if (Play.Get<Window>(friend, "searchResultWindow").openFlag)
            {
                // The search result node is a single fixed object, not a copy.
                Nodes("searchResultFriend")[0].ClickRequest();
                Engine.Frames(3);
            }
        }

        /// <summary> Opens the requests received and approves the first. </summary>
        private static void ApproveFirst(FriendWindow friend)
        {
            friend.OpenFriendList();
            Engine.Frames(3);
            // false lists the requests received; true, as used elsewhere, lists the requests sent.
            friend.OpenApploval(false);
            Nodes("applovalFriendNodeBase(Clone)")[0].ClickApproval();
            Engine.Frames(3);
        }

        /// <summary> Takes the day's login bonuses, the House chain's first windows. </summary>
        private static void TakeLoginBonuses()
        {
            var bonus = Play.Find<LoginBonusWindow>();
            // This handles at most five windows. Each pass takes an event bonus before a normal
            // one and stops once neither is open.
            for (int i = 0; i < 5; i++)
            {
                if (Play.Get<Window>(bonus, "eventWindow").openFlag)
                {
                    bonus.ClickEventButton();
                }
                else if (Play.Get<Window>(bonus, "normalWindow").openFlag)
                {
                    bonus.ClickNormalButton();
                }
                else
                {
                    return;
                }
                Engine.Frames(3);
                bonus.ClickCloseGet();
                Engine.Wait(1);
            }
        }

        private static int FriendNum()
        {
            // Only copies count; the template's name has no "(Clone)".
            return Nodes("friendListNodeBase(Clone)").Length;
        }

        [Fact]
        public void RequestFoundByFriendIdIsApprovedIntoBothLists()
        {
            using (var play = new Play())
            {
                Device(play, "a");
                string aFriendId = SaveData.FriendId;

                Device(play, "b");
                FriendWindow friend = House(play);
                Request(friend, aFriendId);
                Assert.Equal("a", Play.Get<Text>(Nodes("searchResultFriend")[0], "nameText").text);
                // This is the answer after a request is sent. The same text shows when a request
                // is sent from a visit.
                Assert.Equal("t191", Information(friend));
                friend.OpenApploval(true);
                Assert.Single(Nodes("applovalFriendNodeBase(Clone)"));

                Device(play, "a");
                friend = House(play);
                friend.OpenFriendList();
                Engine.Frames(3);
                // One waiting request shows "1" on the notice.
                Assert.Equal("1", Play.Get<Text>(friend, "unapproveNoticeText").text);
                ApproveFirst(friend);
                Assert.Equal("t216", Information(friend));
                Assert.Equal(1, FriendNum());
                // The notice's parent hides once no request waits.
                Assert.False(Play.Get<Text>(friend, "unapproveNoticeText").transform.parent.gameObject.activeSelf);

                Device(play, "b");
                friend = House(play);
                friend.OpenFriendList();
                Engine.Frames(3);
                // The friendship shows on the requester's side too.
                Assert.Equal(1, FriendNum());
            }
        }

        [Fact]
        public void BulkCancelBulkRejectionAndReleaseEndRequestsAndFriendships()
        {
            using (var play = new Play())
            {
                Device(play, "b");
                string bFriendId = SaveData.FriendId;
                Device(play, "c");
                string cFriendId = SaveData.FriendId;

                Device(play, "a");
                string aFriendId = SaveData.FriendId;
                FriendWindow friend = House(play);
                Request(friend, bFriendId);
                Request(friend, cFriendId);
                // Both requests sent above are cancelled at once.
                friend.BulkCancelOperation();
                Engine.Frames(3);
                Assert.Equal("t212", Information(friend));
                Assert.Empty(Nodes("applovalFriendNodeBase(Clone)"));

                Device(play, "b");
                Request(House(play), aFriendId);
                Device(play, "c");
                Request(House(play), aFriendId);
                Device(play, "a");
                friend = House(play);
                friend.OpenFriendList();
                Engine.Frames(3);
                Assert.Equal("2", Play.Get<Text>(friend, "unapproveNoticeText").text);
                // Both received requests are rejected at once.
                friend.BulkRejectionOperation();
                Engine.Frames(3);
                Assert.Equal("t213", Information(friend));
                Assert.Empty(Nodes("applovalFriendNodeBase(Clone)"));

                Device(play, "b");
                Request(House(play), aFriendId);
                Device(play, "a");
                friend = House(play);
                ApproveFirst(friend);
                friend.OpenFriendList();
                Engine.Frames(3);
                Nodes("friendListNodeBase(Clone)")[0].ClickProfile();
                friend.ClickReleaseFriend();
                // The confirm button's handler is invoked directly.
                Play.Get<Button>(friend, "operationConfirmButton").onClick.Invoke();
                Engine.Frames(3);
                Assert.Equal("t217", Information(friend));
                Assert.Equal(0, FriendNum());
            }
        }

        [Fact]
        public void RequestStatesDecideSearchAndApprovalAnswers()
        {
            using (var play = new Play())
            {
                Device(play, "a");
                string aFriendId = SaveData.FriendId;
                Device(play, "b");
                string bFriendId = SaveData.FriendId;
                FriendWindow friend = House(play);

                friend.OpenSearch();
                // An id of zeros and the player's own id each get their own answer, and no request
                // is sent.
                foreach (var search in new[] { ("00000000", "t189"), (bFriendId, "t219") })
                {
                    Play.Get<InputField>(friend, "searchInputField").text = search.Item1;
                    friend.UpdateSearchInputField();
                    friend.ClickSearch();
                    Engine.Frames(3);
                    Assert.Equal(search.Item2, Play.Get<Text>(friend, "searchInformation").text);
                }
                Request(friend, aFriendId);
                // A second request to the same user gets its own answer.
                Request(friend, aFriendId);
                Assert.Equal("t201", Play.Get<Text>(friend, "searchInformation").text);

                Device(play, "a");
                friend = House(play);
                friend.OpenFriendList();
                Engine.Frames(3);
                Assert.Equal("1", Play.Get<Text>(friend, "unapproveNoticeText").text);
                ApproveFirst(friend);
                Device(play, "b");
                friend = House(play);
                Request(friend, aFriendId);
                // A request to a user who is already a friend gets yet another answer.
                Assert.Equal("t218", Play.Get<Text>(friend, "searchInformation").text);
            }
        }

        [Fact]
        public void VisitingAFriendGreetsOnceAndTheHostIsRewarded()
        {
            using (var play = new Play())
            {
                Device(play, "a");
                string aFriendId = SaveData.FriendId;
                // A's first cat is placed, so it shows in A's house during the visit.
                SaveData.Instance.UserCat.data[0].useFlag = (int)UseFlag.Placement;
                SaveData.Instance.SaveAllData();
                Device(play, "b");
                Request(House(play), aFriendId);
                Device(play, "a");
                ApproveFirst(House(play));

                Device(play, "b");
                FriendWindow friend = House(play);
                friend.OpenFriendList();
                Engine.Frames(3);
                Nodes("friendListNodeBase(Clone)")[0].ClickVisit();
                Engine.Wait(3);
                // IsVisit is static and stays true until ReturnHome.
                Assert.True(FriendWindow.IsVisit);
                friend = Play.Find<FriendWindow>();
                Assert.Equal("a", Play.Get<Text>(friend, "visitNameText").text);
                Assert.Single(Object.FindObjectsOfType<CatManager>(), c => c.userCat != null && c.userCat.catNo == 1);
                Assert.True(Play.Get<GameObject>(friend, "greetingButtonObject").activeSelf);
                Assert.True(Play.Get<GameObject>(friend, "greetingRewardObject").activeSelf);
                int coin = SaveData.Instance.coin;
                friend.ClickGreeting();
                Engine.Frames(3);
                // The first greeting of the day pays 50 coins.
                Assert.Equal(coin + 50, SaveData.Instance.coin);
                friend.ReturnHome();
                Engine.Wait(3);
                Assert.False(FriendWindow.IsVisit);

                // Again the same day: no greeting.
                friend = Play.Find<FriendWindow>();
                friend.OpenFriendList();
                Engine.Frames(3);
                FriendListNode aNode = Nodes("friendListNodeBase(Clone)")[0];
                int aUserId = Play.Get<FriendWindow.TblUserProfileDto>(aNode, "profile").user_id;
                aNode.ClickVisit();
                Engine.Wait(3);
                friend = Play.Find<FriendWindow>();
                Assert.False(Play.Get<GameObject>(friend, "greetingButtonObject").activeSelf);
                friend.ReturnHome();
                Engine.Wait(3);

                // B takes A's cat to a contest, as ContestSelectManager reports it.
                BuyManager.SendHst((int)BuyManager.Category.SelectAttendant, aUserId, 1, 1, 1, 0);
                Engine.Frames(3);

                Device(play, "a");
                friend = House(play);
                friend.OpenFriendList();
                Engine.Frames(3);
                friend.OpenVisitor();
                Assert.Single(Nodes("applovalFriendNodeBase(Clone)"));
                // The login bonus windows come first in the House chain and must be taken before
                // the support reward shows.
                TakeLoginBonuses();
                var support = Play.Find<SupportRewardWindow>();
                Assert.True(Play.Get<Window>(support, "window").openFlag);
                int padPoint = SaveData.Instance.padPoint;
                coin = SaveData.Instance.coin;
                int heartShard = SaveData.Instance.heartShard;
                support.Click();
                Engine.Wait(2);
                // Worked reward: one pad point, 100 coins and one heart shard.
                Assert.Equal(padPoint + 1, SaveData.Instance.padPoint);
                Assert.Equal(coin + 100, SaveData.Instance.coin);
                Assert.Equal(heartShard + 1, SaveData.Instance.heartShard);

                // Received once.
                play.Load("House");
                Engine.Frames(3);
                Assert.False(Play.Get<Window>(Play.Find<SupportRewardWindow>(), "window").openFlag);
            }
        }

        /// <summary> Visits the first recommended player's house. </summary>
        private static FriendWindow VisitRecommended(FriendWindow friend)
        {
            friend.ClickGetRecommend();
            Engine.Frames(3);
            // In this test the recommended list holds A, the only other player.
            Nodes("recommendFriendNodeBase(Clone)")[0].ClickVisit();
            Engine.Wait(3);
            return Play.Find<FriendWindow>();
        }

        [Fact]
        public void AVisitorRequestsFromTheHouseAndItsHostApprovesFromTheVisitorsHouse()
        {
            using (var play = new Play())
            {
                Device(play, "a");
                Device(play, "b");
                FriendWindow friend = VisitRecommended(House(play));
                Button request = Play.Get<Button>(friend, "requestButton");
                Assert.True(request.interactable);
                // A plain visit shows this label. In the house of someone whose request waits, it
                // reads differently and the click approves instead.
                Assert.Equal("t190", Play.Get<Text>(friend, "requestText").text);
                friend.ClickRequest();
                Engine.Frames(3);
                Assert.Equal("t191", Information(friend));
                Assert.False(request.interactable);
                friend.ReturnHome();
                Engine.Wait(3);

                // The request's sender visited from the requests received.
                Device(play, "a");
                friend = House(play);
                friend.OpenFriendList();
                Engine.Frames(3);
                friend.OpenApploval(false);
                Nodes("applovalFriendNodeBase(Clone)")[0].ClickVisit();
                Engine.Wait(3);
                friend = Play.Find<FriendWindow>();
                Assert.Equal("b", Play.Get<Text>(friend, "visitNameText").text);
                Assert.Equal("t195", Play.Get<Text>(friend, "requestText").text);
                friend.ClickRequest();
                Engine.Frames(3);
                Assert.Equal("t216", Information(friend));
                // Once the two are friends, the request button hides.
                Assert.False(Play.Get<Button>(friend, "requestButton").gameObject.activeSelf);
                friend.ReturnHome();
                Engine.Wait(3);
                friend = Play.Find<FriendWindow>();
                friend.OpenFriendList();
                Engine.Frames(3);
                Assert.Equal(1, FriendNum());
            }
        }

        [Fact]
        public void CountsUnlockBadgesAndTheSelectedBadgeIsSaved()
        {
            using (var play = new Play())
            {
                play.Load("Title");
                play.Load("House");
                for (int i = 0; i < 3; i++)
                {
                    // Three logins make the first TotalLogin step.
                    SaveData.Instance.LoginBonusAction();
                }
                // Contest 2 counts as a normal clear, not an easy one.
                SaveData.Instance.AddClearContest(2);
                Assert.Equal(1, SaveData.Instance.GetAchieveStep(AchieveManager.AchieveType.TotalLogin));
                Assert.Equal(1, SaveData.Instance.GetAchieveStep(AchieveManager.AchieveType.ClearContestNormal));
                Assert.Equal(0, SaveData.Instance.GetAchieveStep(AchieveManager.AchieveType.ClearContestEasy));

                var badges = Play.Find<BadgeChangeWindow>();
                badges.Open();
                // Only copies are taken; the template node is skipped.
                BadgeChangeNode[] nodes = Object.FindObjectsOfType<BadgeChangeNode>().Where(n => n.name.EndsWith("(Clone)")).ToArray();
                BadgeChangeNode login = nodes.First(n => n.id == 1);
                Assert.True(Play.Get<Button>(login, "button").interactable);
                Assert.False(Play.Get<Button>(nodes.First(n => n.id == 2), "button").interactable);
                login.Click();
                Assert.Equal(1, SaveData.Instance.selectBadge);
                var profile = Play.Find<ProfileWindow>();
                profile.UpdateSelectBadge();
                Assert.True(Play.Get<Image>(profile, "badgeImage").gameObject.activeSelf);
                SaveData.Instance.SaveAllData();
                // Once saved, the selected badge and the step survive a restart.
                play.Restart();
                play.Load("House");
                Assert.Equal(1, SaveData.Instance.selectBadge);
                Assert.Equal(1, SaveData.Instance.GetAchieveStep(AchieveManager.AchieveType.TotalLogin));
            }
        }

        /// <summary> Shares the profile and closes the result, which pays the share's reward. </summary>
        private static void ShareProfile(ProfileWindow profile)
        {
            profile.ClickShareButton();
            Engine.Wait(1);
            // The reward is paid after the result window is no longer open.
            Play.Get<Window>(Play.Find<ShareResultWindow>(), "resultWindow").openFlag = false;
            Engine.Wait(1);
        }

        [Fact]
        public void ProfileKeepsAValidNameAndItsShareIsRewardedUpToThreeADay()
        {
            using (var play = new Play())
            {
                play.Load("Title");
                play.Load("House");
                var profile = Play.Find<ProfileWindow>();
                Play.Find<HouseMenuWindow>().ClickProfileWindow();
                Engine.Frames(2);
                Play.Get<InputField>(profile, "nameInputField").text = string.Empty;
                profile.UpdateInputName();
                // An empty name is refused, and the window stays open.
                profile.CloseUserProfile();
                Assert.True(Play.Get<Window>(profile, "window").openFlag);
                Play.Get<InputField>(profile, "nameInputField").text = "Carol";
                Play.Get<InputField>(profile, "commentInputField").text = "Hello";
                profile.CloseUserProfile();
                Assert.False(Play.Get<Window>(profile, "window").openFlag);
                Assert.Equal("Carol", SaveData.Instance.userName);
                Assert.Equal("Hello", SaveData.Instance.comment);

                int padPoint = SaveData.Instance.padPoint;
                profile.OpenUserProfile();
                ShareProfile(profile);
                Assert.Equal(padPoint + 1, SaveData.Instance.padPoint);
                Assert.Equal(1, SaveData.Instance.shareProfileRewardCount);
                // The shared picture is saved as one png in the twitter folder.
                Assert.Single(Directory.GetFiles(Path.Combine(play.DataFolder, "twitter"), "*.png"));

                // Three shares are already paid today, so the fourth is counted but pays nothing.
                SaveData.Instance.shareProfileRewardCount = 3;
                profile.OpenUserProfile();
                ShareProfile(profile);
                Assert.Equal(padPoint + 1, SaveData.Instance.padPoint);
                Assert.Equal(4, SaveData.Instance.shareProfileRewardCount);
            }
        }

        [Fact]
        public void FriendNodeShowsEventBadges()
        {
            using (var play = new Play())
            {
                Device(play, "a");
                FriendWindow friend = House(play);
                // The search result node is reused for this check.
                FriendListNode node = Nodes("searchResultFriend")[0];
                // badge_select -2 with badge_all empty must still show the badge image.
                var profile = new FriendWindow.TblUserProfileDto { badge_select = -2, badge_all = string.Empty, update_datetime = "2026-01-01 00:00:00" };
                node.InitializeFriend(profile, System.DateTime.Now);
                Assert.True(Play.Get<Image>(node, "badgeImage").gameObject.activeSelf);
            }
        }
    }
}
