/*
 * Shows the event screens: it fetches the event with GetEvent, stores it in the static Json
 * through SetEventJson and fills the top window's dates, points, rank and next point reward. The
 * reward window lists point or ranking rewards from Json. The ranking window fetches GetRanking
 * and updates the stored rank. Both lists reuse pooled nodes cloned from a hidden template, and
 * static helpers such as GetBoostType and GetRankingText serve other code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using JALNEDOR.Json;

public class EventManager : MonoBehaviour {
    /// <summary>1-based index into EventJson.valueList, read with GetValue.</summary>
    public enum MasterType {
        Event = 1,
        Stage,
        Add,
        Boost,
        PointBefore,
        PointAfter,
        Ranking,
    }

    /// <summary>Value at MasterType.Event; 0 while the event runs.</summary>
    public enum EventPhaseKind {
        NoOpen = 1,
        FinishedEvent,
    }

    /// <summary>TblUserEventDto.ranking_reward: the ranking reward of the last event.</summary>
    public enum EventUserRankingRewardKind {
        Unreceived = 0,
        Received,
        None,
    }

    /// <summary>
    /// Shared by every EventManager and static caller; null until a response with mstEvent arrives,
    /// so Open must succeed before the reward and ranking windows use it.
    /// </summary>
    public static EventJson Json = null;
    public static void SetEventJson(EventJson json) {
        // An empty or incomplete response is ignored, so a previously stored Json stays in place.
        if (json == null || json.mstEvent == null) {
            return;
        }

        Json = json;

        // stage_id の小さい順にソートしておく
        Json.stageList.Sort((a, b) => {
            if (a.stage_id < b.stage_id) {
                return -1;
            } else if (a.stage_id > b.stage_id) {
                return 1;
            } else {
                // Ties on stage_id fall back to id, so the order, and with it the positions used
                // by EventJson.GetMstEventStage, does not depend on server order.
                if (a.id < b.id) {
                    return -1;
                } else if (a.id > b.id) {
                    return 1;
                } else {
                    return 0;
                }
            }
        });
    }

    /// <summary>ニャンバースコープブーストの種類を取得</summary>
    public static int GetBoostType() {
        // No boost without data or once the event's finish time has passed.
        if (Json == null || Json.userEvent == null || JsonBase.CurrentDatetime > Json.mstEvent.FinishDatetime) {
            return (int)EventBoostType.None;
        }

        // BoostDatetime ends the boost: from that moment on it reads as None.
        if (JsonBase.CurrentDatetime >= Json.userEvent.BoostDatetime) {
            return (int)EventBoostType.None;
        }

        return Json.userEvent.boost_type;
    }

    [SerializeField]
    [Header("トップ")]
    private Window topWindow;
    [SerializeField]
    private Text topFinishTimeText;
    [SerializeField]
    private Text topRewardTimeText;
    [SerializeField]
    private Text topCloseTimeText;
    [SerializeField]
    private Text topRankingRewardTimeText;
    [SerializeField]
    private Text topPointText;
    [SerializeField]
    private Text topRankText;
    [SerializeField]
    private Text topRewardText;
    [SerializeField]
    private GameObject topNoRewardObject;
    [SerializeField]
    private GameObject topRewardObject;

    public void Open() {
        LoadingWindow.OpenLoad();

        // Posts generate_id and os; failure closes loading and shows the error window, success
        // goes to SuccessGetEvent.
        new JsonController<EventJson>(JALNEDOR.Url.Event("GetEvent"), (json) => SuccessGetEvent(json), () => {
            LoadingWindow.CloseLoad();
            LoadingWindow.OpenError();
        }, "generate_id", MainManager.User.GenerateId, "os", 0);
    }

    public void SuccessGetEvent(EventJson json) {
        LoadingWindow.CloseLoad();

        SetEventJson(json);
        // Json is null only when no usable event has been stored yet, including this response.
        if (Json == null) {
            LoadingWindow.OpenError();
            return;
        }

        // Japanese players see year-first dates; others see month-name dates with a JST suffix.
        topFinishTimeText.text = SaveData.Instance.japanese ? Json.mstEvent.FinishDatetime.ToString("yyy/M/d H:mm") : Json.mstEvent.FinishDatetime.ToString("MMM/d/yyy H:mm") + " (JST)";
        topRewardTimeText.text = SaveData.Instance.japanese ? Json.mstEvent.RewardDatetime.ToString("yyy/M/d H:mm") : Json.mstEvent.RewardDatetime.ToString("MMM/d/yyy H:mm") + " (JST)";
        topCloseTimeText.text = SaveData.Instance.japanese ? Json.mstEvent.CloseDatetime.ToString("yyy/M/d H:mm") : Json.mstEvent.CloseDatetime.ToString("MMM/d/yyy H:mm") + " (JST)";
        topRankingRewardTimeText.text = Localization.GetText("t550") + (SaveData.Instance.japanese ? Json.mstEvent.RewardDatetime.ToString("yyy/M/d") : Json.mstEvent.RewardDatetime.ToString("MMM/d/yyy") + " (JST)") + Localization.GetText("t551");
        topPointText.text = Json.userEvent.point + "pt";

        topRankText.text = GetRankingText(Json.userEvent.rank);

        // The next-reward area is shown only before the finish time.
        topRewardObject.SetActive(JsonBase.CurrentDatetime < Json.mstEvent.FinishDatetime);
        if (topRewardObject.activeSelf) {
            MstEventRewardDto mstEventReward = null;
            if (JsonBase.CurrentDatetime < Json.mstEvent.FinishDatetime) {
                mstEventReward = Json.GetNextEventPointReward(Json.userEvent.point);
            }

            // With no point reward above the user's points, the no-reward object replaces the
            // text.
            topRewardText.gameObject.SetActive(mstEventReward != null);
            topNoRewardObject.SetActive(mstEventReward == null);

            if (topRewardText.gameObject.activeSelf) {
                // Points still needed: e.g. next reward at 500 with 320 points gives 180.
                int value = mstEventReward.value - Json.userEvent.point;
                topRewardText.text = Localization.GetText("t513") + value + Localization.GetText("t523");
            }
        }

        topWindow.openFlag = true;
    }

    /// <summary>
    /// The event's stages; their back key returns to this scene.
    /// </summary>
    public void ClickEventStage() {
        EventSelectManager.BeforeEventScene = SceneManager.GetActiveScene().name;
        SceneChange.Curtain("EventSelect", true);
    }

    [SerializeField]
    [Header("報酬")]
    private Window rewardWindow;
    [SerializeField]
    private EventRewardNode rewardNodeBase;
    private List<EventRewardNode> rewardNodeList = new List<EventRewardNode>();
    [SerializeField]
    private Color tabOnColor = Color.white;
    [SerializeField]
    private Color tabOffColor = Color.white;
    [SerializeField]
    private Image[] rewardTabImages;
    /// <summary>
    /// Reward type of the open tab; tab image i belongs to type i + 1.
    /// </summary>
    private int rewardType;

    public void OpenReward() {
        // Always opens on the point tab.
        rewardType = (int)EventRewardManager.EventRewardType.Point;
        CreateRewardNode();

        rewardWindow.openFlag = true;
    }

    private void CreateRewardNode() {
        // Filters by the current type, then colors the tabs, sorts by value and id, and fills the
        // pooled nodes.
        List<MstEventRewardDto> mstEventRewards = Json.GetEventRewardList(rewardType);
        for (int i = 0, cnt = rewardTabImages.Length; i < cnt; i++) {
            rewardTabImages[i].color = ((i + 1) == rewardType ? tabOnColor : tabOffColor);
        }

        mstEventRewards.Sort((a, b) => {
            if (a.value < b.value) {
                return -1;
            } else if (a.value > b.value) {
                return 1;
            } else {
                if (a.id < b.id) {
                    return -1;
                } else if (a.id > b.id) {
                    return 1;
                } else {
                    return 0;
                }
            }
        });

        // ポイント報酬は、もらってないものを先頭に持っていく
        if (rewardType == (int)EventRewardManager.EventRewardType.Point) {
            List<MstEventRewardDto> unReceiveList = new List<MstEventRewardDto>();
            List<MstEventRewardDto> receiveList = new List<MstEventRewardDto>();

            for (int i = 0, cnt = mstEventRewards.Count; i < cnt; i++) {
                if (Json.userEvent.CheckReceiveInfo(mstEventRewards[i].id) == (int)EventRewardManager.ReceiveType.NotReceive) {
                    unReceiveList.Add(mstEventRewards[i]);
                } else {
                    receiveList.Add(mstEventRewards[i]);
                }
            }

            // Rebuilt from the two lists, so each group keeps its value order.
            mstEventRewards.Clear();
            mstEventRewards.AddRange(unReceiveList);
            mstEventRewards.AddRange(receiveList);
        }

        // The template is active while cloning so new nodes start active, and is hidden again at
        // the end.
        rewardNodeBase.gameObject.SetActive(true);
        for (int i = 0, cnt = mstEventRewards.Count; i < cnt; i++) {
            // The pool only grows; nodes past the list are hidden below, not destroyed.
            if (rewardNodeList.Count <= i) {
                EventRewardNode newNode = Instantiate(rewardNodeBase);
                newNode.transform.SetParent(rewardNodeBase.transform.parent, false);
                rewardNodeList.Add(newNode);
            }

            if (rewardType == (int)EventRewardManager.EventRewardType.Point) {
                rewardNodeList[i].InitializePoint(mstEventRewards[i], Json.userEvent.CheckReceiveInfo(mstEventRewards[i].id));
            } else if (rewardType == (int)EventRewardManager.EventRewardType.Ranking) {
                // Each ranking reward covers ranks from one past the previous value up to its own;
                // e.g. values 1, 10 and 100 give 1, 2 to 10 and 11 to 100.
                rewardNodeList[i].InitializeRanking(mstEventRewards[i], (i == 0 ? 1 : mstEventRewards[i - 1].value + 1), Json.userEvent.rank);
            }

            rewardNodeList[i].gameObject.SetActive(true);
        }
        for (int i = mstEventRewards.Count, cnt = rewardNodeList.Count; i < cnt; i++) {
            rewardNodeList[i].gameObject.SetActive(false);
        }

        rewardNodeBase.gameObject.SetActive(false);
    }

    public void ClickRewardTab(int type) {
        // Clicking the open tab does nothing, so nodes are not rebuilt.
        if (rewardType == type) {
            return;
        }

        rewardType = type;
        CreateRewardNode();
    }

    [SerializeField]
    [Header("ランキング")]
    private Window rankingWindow;
    [SerializeField]
    private EventRankingNode rankingNodeBase;
    private List<EventRankingNode> rankingNodeList = new List<EventRankingNode>();
    [SerializeField]
    private Text rankingPointText;
    [SerializeField]
    private Text rankingRankText;

    public void OpenRanking() {
        LoadingWindow.OpenLoad();

        // Sends generate_id and the stored event's id, so Json must already be set.
        new JsonController<EventRankingJson>(JALNEDOR.Url.Event("GetRanking"), (json) => SuccessGetRanking(json), () => {
            LoadingWindow.CloseLoad();
            LoadingWindow.OpenError();
        }, "generate_id", MainManager.User.GenerateId, "event_id", Json.mstEvent.id);
    }

    private void SuccessGetRanking(EventRankingJson json) {
        LoadingWindow.CloseLoad();

        // A null result closes loading without opening the window.
        if (json == null) {
            return;
        }

        // The fetched rank replaces the stored one and refreshes the top window's rank as well.
        Json.userEvent.rank = json.rank;
        topRankText.text = GetRankingText(Json.userEvent.rank);
        rankingRankText.text = topRankText.text;
        rankingPointText.text = Json.userEvent.point + "pt";

        rankingNodeBase.gameObject.SetActive(true);
        for (int i = 0, cnt = json.rankingList.Count; i < cnt; i++) {
            if (rankingNodeList.Count <= i) {
                EventRankingNode newNode = Instantiate(rankingNodeBase);
                newNode.transform.SetParent(rankingNodeBase.transform.parent, false);
                rankingNodeList.Add(newNode);
            }

            // Position in the returned list gives the displayed rank, starting at 1.
            rankingNodeList[i].Initialize(json.rankingList[i], i + 1);
            rankingNodeList[i].gameObject.SetActive(true);
        }
        for (int i = json.rankingList.Count, cnt = rankingNodeList.Count; i < cnt; i++) {
            rankingNodeList[i].gameObject.SetActive(false);
        }
        rankingNodeBase.gameObject.SetActive(false);

        rankingWindow.openFlag = true;
    }

    /// <summary>
    /// Appends st, nd or rd to ranks 1 to 3 and th to other positive ranks, e.g. 4 gives 4th; zero
    /// or negative shows --.
    /// </summary>
    public static string GetRankingText(int rank) {
        string text = string.Empty;

        if (rank > 0) {
            text = rank.ToString();
            switch (rank) {
            case 1:
                text += "st";
                break;
            case 2:
                text += "nd";
                break;
            case 3:
                text += "rd";
                break;
            default:
                text += "th";
                break;
            }
        } else {
            text = "--";
        }

        return text;
    }
}
