/*
 * Shows the player's final event rank and the matching ranking reward once the reward time has
 * passed, then claims it. Initialize checks eligibility and caches the event data; OpenWindow
 * picks the reward bracket and opens the window; the claim result grants the items, and closing
 * the window moves the auto-open chain on.
 */
using JALNEDOR;
using JALNEDOR.Json;
using JALNEDOR.Loader;
using JALNEDOR.Web;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ別ランキング結果
/// </summary>
public class EventRankingRewardWindow : AutoOpenWindow
{
    [Header("トップ")]
    [SerializeField]
    private Window topWindow;

    [SerializeField]
    private Text rankText;

    [SerializeField]
    private Text rewardText;

    /// <summary>
    /// Reward for the player's bracket, chosen in OpenWindow; null when the rank fits no bracket.
    /// </summary>
    private MstEventRewardDto eventReward;

    [SerializeField]
    private GetWindow getWindow;

    public override void Initialize()
    {
        var url = Url.Event("GetEvent");
        new JsonController<EventJson>(url, (result) =>
        {
            isReady = true;
            if (result == null || result.mstEvent == null || result.mstEvent.need_ver > 23) { return; }
            if(result.GetValue((int)EventManager.MasterType.Event) == (int)EventManager.EventPhaseKind.NoOpen)
            {
                return;
            }
            EventManager.SetEventJson(result);
            // Eligible only while the ranking reward is unreceived and the reward datetime has
            // been reached; e.g. a reward time later than now leaves the window skipped.
            if (result.userEvent.ranking_reward != (int)EventManager.EventUserRankingRewardKind.Unreceived || EventManager.Json.mstEvent.RewardDatetime > JsonBase.CurrentDatetime)
            {
                return;
            }
            isLoadSuccess = true;
        }, () =>
        {
            isReady = true;
            isLoadSuccess = false;
        }, "generate_id", MainManager.User.GenerateId, "os", (int)OperatingSystemKind.Android);
    }

    protected override void OpenWindow()
    {
        var eventJson = EventManager.Json;
        var rankingReward = eventJson.GetEventRewardList((int)EventRewardManager.EventRewardType.Ranking);
        // Sorted by threshold value, then id, so each bracket's lower bound comes from the
        // preceding entry.
        rankingReward.Sort((a, b) =>
        {
            if (a.value < b.value) { return -1; }
            if (a.value > b.value) { return 1; }
            if (a.id < b.id) { return -1; }
            if (a.id > b.id) { return 1; }
            return 0;
        });
        for (int i = 0, iMax = rankingReward.Count; i < iMax; i++)
        {
            // The first entry, in sorted order, whose threshold is at least the rank and whose
            // lower bound does not exceed it is taken.
            if (rankingReward[i].value >= eventJson.userEvent.rank)
            {
                // Brackets run from the previous value + 1 up to this value, e.g. thresholds 10
                // and 50 give 1–10 and 11–50; a rank of 30 selects the 50 entry.
                var prevValue = i == 0 ? 1 : rankingReward[i - 1].value + 1;
                if (prevValue <= eventJson.userEvent.rank)
                {
                    eventReward = rankingReward[i];
                    break;
                }
            }
        }
        rankText.text = EventManager.GetRankingText(eventJson.userEvent.rank);
        if(eventReward == null)
        {
            // Shown when the rank falls into no bracket.
            rewardText.text = "ないぞ";
        }
        else
        {
            var itemList = BuyManager.Item.CreateList(eventReward.data, ',');
            var text = string.Empty;
            for (int i = 0, iMax = itemList.Count; i < iMax; i++)
            {
                if (i > 0) { text += "\n"; }
                text += BuyManager.GetName(itemList[i].itemCategory, itemList[i].itemId) + " x" + itemList[i].itemVolume;
            }
            rewardText.text = text;
        }
        // Listeners are cleared first so only this continuation runs, and it removes itself after
        // calling Next.
        topWindow.closeCompleteEvent.RemoveAllListeners();
        topWindow.closeCompleteEvent.AddListener(() =>
        {
            Next();
            topWindow.closeCompleteEvent.RemoveAllListeners();
        });
        topWindow.openFlag = true;
    }

    public void ClickButton()
    {
        LoadingWindow.OpenLoad();
        var url = Url.Event("ReceiveRankingReward");
        // When no bracket matched, a reserved id from EventMasterId is sent as reward_id instead
        // of a reward's own id.
        new JsonController<EventJson>(url, SuccessReceiveReward, () =>
        {
            LoadingWindow.CloseLoad();
            LoadingWindow.OpenError();
        }, "generate_id", MainManager.User.GenerateId, "event_id", EventManager.Json.mstEvent.id, "reward_id", eventReward != null ? eventReward.id : (int)EventMasterId.NotRanking);
    }

    /// <summary>
    /// The window closes even without a reward, which triggers the chain continuation; items are
    /// granted locally and listed in getWindow.
    /// </summary>
    private void SuccessReceiveReward(EventJson json)
    {
        LoadingWindow.CloseLoad();
        topWindow.openFlag = false;
        if(eventReward == null) { return; }
        var itemList = BuyManager.Item.CreateList(eventReward.data, ',');
        for (int i = 0, iMax = itemList.Count; i < iMax; i++)
        {
            BuyManager.AddItem(itemList[i]);
        }
        getWindow.Open(itemList.ToArray());
    }
}
