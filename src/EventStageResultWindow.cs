/*
 * Runs the clear and game-over results for event stages. A clear logs history, reports the stage
 * and star rank to the server, and on success stores the added and total points and opens the
 * result window. UpdateClear then counts those values up and checks point and stage rewards.
 */
using JALNEDOR;
using JALNEDOR.Json;
using JALNEDOR.Loader;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ別ランキングの結果報告
/// </summary>
public class EventStageResultWindow : ResultWindow
{
    [Header("イベント")]
    [SerializeField]
    private Text plusPointText;

    [SerializeField]
    private Text totalPointText;

    [SerializeField]
    private GameObject boostObject;

    [SerializeField]
    private Image boostImage;

    [SerializeField]
    private EventPointRewardWindow pointRewardWindow;

    [SerializeField]
    private EventStageRewardWindow stageRewardWindow;

    [SerializeField]
    private Window reconnectWindow;

    [SerializeField]
    private Window finishWindow;

    /// <summary>
    /// Boost flag and point values from the clear response, read later by the UpdateClear
    /// animation.
    /// </summary>
    private bool boost;
    private int plusPoint;
    private int pointBefore;
    private int pointAfter;

    /// <summary>
    /// ゲームオーバー結果表示
    /// </summary>
    /// <param name="stageNo"></param>
    /// <param name="score"></param>
    public override void OpenGameOver(int stageNo, int score, List<object> hstParams)
    {
        // The stageNo argument is ignored; the event's current stage number from
        // EventSelectManager is used instead.
        base.OpenGameOver(EventSelectManager.StageNo, score, hstParams);
    }

    protected override void ShowFailedInterstitial()
    {
        // The failure interstitial is skipped whenever an event boost is active.
        if (EventManager.GetBoostType() == (int)EventBoostType.None)
        {
            base.ShowFailedInterstitial();
        }
    }

    /// <summary>
    /// クリア結果表示
    /// </summary>
    /// <param name="stageNo"></param>
    /// <param name="star"></param>
    /// <param name="score"></param>
    public override void OpenClear(int stageNo, int star, int score, List<object> hstParams)
    {
        // The result window is not opened here; it opens in SuccessClearStage once the server
        // accepts the clear.
        this.stageNo = stageNo;
        this.star = star;
        isOpenResult = true;
        SendHst(hstParams);
        SetStageCleartUI(EventSelectManager.StageNo, score, star);
        SendClearStage();
    }

    public void SendClearStage()
    {
        LoadingWindow.OpenLoad();
        // Hidden while the request runs and reopened on failure.
        reconnectWindow.openFlag = false;
        var url = Url.Event("ClearStage");
        new JsonController<EventJson>(url, SuccessClearStage, () =>
        {
            LoadingWindow.CloseLoad();
            reconnectWindow.openFlag = true;
        }, "generate_id", MainManager.User.GenerateId, "stage_id", EventManager.Json.GetValue((int)EventManager.MasterType.Stage), "rank", star);
    }

    private void SuccessClearStage(EventJson json)
    {
        LoadingWindow.CloseLoad();
        // Once the event has finished, no result is shown; the finish window opens only if the
        // ranking reward is still unreceived, and the cached event data is not updated.
        if (json.GetValue((int)EventManager.MasterType.Event) == (int)EventManager.EventPhaseKind.FinishedEvent)
        {
            if (json.GetValue((int)EventManager.MasterType.Ranking) == (int)EventManager.EventUserRankingRewardKind.Unreceived)
            {
                finishWindow.openFlag = true;
            }
            return;
        }
        EventManager.SetEventJson(json);
        plusPoint = json.GetValue((int)EventManager.MasterType.Add);
        boost = json.GetValue((int)EventManager.MasterType.Boost) >= 1;
        pointBefore = json.GetValue((int)EventManager.MasterType.PointBefore);
        pointAfter = json.GetValue((int)EventManager.MasterType.PointAfter);
        // The badge is active but scaled to zero until UpdateClear's UpdateScale call on it.
        boostObject.SetActive(true);
        boostObject.transform.SetLocalScale(0);
        var boostType = EventManager.GetBoostType();
        if(boostType > (int)EventBoostType.None)
        {
            boostImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("boost_item_" + boostType);
        }
        plusPointText.text = "+0";
        totalPointText.text = pointBefore.ToString();
        resultWindow.openCompleteEvent.AddListener(() =>
        {
            OpneCompleteClear();
        });
        resultWindow.openFlag = true;
        //次のステージへ
        EventSelectManager.StageNo++;
    }

    protected override IEnumerator UpdateClear()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0, iMax = starImages.Length; i < iMax; i++)
        {
            if (star > i)
            {
                //星表示
                yield return StartCoroutine(UpdateImage(0.5f, starImages[i]));
            }
        }
        //ロゴ表示
        yield return StartCoroutine(UpdateImage(0.5f, logoImage));
        //通常ステージログ
        yield return StartCoroutine(UpdateScale(0.5f, normalClearObject));
        //スコア加算量表示
        if (boost)
        {
            // With a boost the gain is counted in two halves around the badge, using integer
            // division, e.g. 301 points count 0 to 150, show the badge, then 150 to 301.
            yield return StartCoroutine(UpdateTextValue(0, plusPoint / 2, 0.5f, "+", plusPointText));
            yield return StartCoroutine(UpdateScale(0.5f, boostObject));
            yield return StartCoroutine(UpdateTextValue(plusPoint / 2, plusPoint, 0.5f, "+", plusPointText));
        }
        else
        {
            yield return StartCoroutine(UpdateTextValue(0, plusPoint, 0.5f, "+", plusPointText));
        }
        //ポイント表示
        yield return StartCoroutine(UpdateTextValue(pointBefore, pointAfter, 0.5f, string.Empty, totalPointText));
        //報酬判定
        if (!pointRewardWindow.CheckReward(() =>
        {
            stageRewardWindow.CheckReward();
        }))
        {
            stageRewardWindow.CheckReward();
        }
        // Boosted clears skip the result interstitial.
        if (!boost)
        {
            ShowResultInterstitial();
        }
        //ボタン表示
        yield return StartCoroutine(UpdateScale(0.5f, nextButtonObject, shareButtonObject));
    }

    /// <summary>
    /// Animates a number on each non-null text over time seconds, truncating the lerped value to
    /// int, e.g. 100 to 200 over 0.5 s shows 140 at 0.2 s. A non-positive time skips the loop, so
    /// only the final write of the end value happens.
    /// </summary>
    IEnumerator UpdateTextValue(int before, int after, float time, string addString, params Text[] text)
    {
        float animCount = 0;
        while (animCount < time)
        {
            animCount += Time.deltaTime;
            var value = (int)Mathf.Lerp(before, after, animCount / time);
            for (int i = 0, iMax = text.Length; i < iMax; i++)
            {
                if (text[i] == null) { continue; }
                text[i].text = addString + value;
            }
            yield return null;
        }
        for (int i = 0, iMax = text.Length; i < iMax; i++)
        {
            if (text[i] == null) { continue; }
            text[i].text = addString + after;
        }
    }

    protected override void SendHst(List<object> hstParams)
    {
        // Logs history against the current event id and the stage number from EventSelectManager,
        // not this.stageNo.
        SendHstEventStage(hstParams, EventManager.Json.mstEvent.id, EventSelectManager.StageNo);
    }

    public override void ClickNext()
    {
        SceneChange.Curtain("EventSelect", true);
    }

    /// <summary>
    /// Appends event_id and event_stage_id as name/value pairs to the caller's list, so that list
    /// is changed, then posts it; a null list sends nothing and the response is ignored.
    /// </summary>
    public static void SendHstEventStage(List<object> @params, int eventId, int eventStageId)
    {
        if (@params == null) { return; }
        @params.Add("event_id"); @params.Add(eventId);
        @params.Add("event_stage_id"); @params.Add(eventStageId);
        var url = Url.History("InsertHstEventStage");
        new JsonController<JsonBase>(url, (r) =>
        {

        }, null, @params.ToArray());
    }
}
