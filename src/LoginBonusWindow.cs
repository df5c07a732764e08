/*
 * Fetches the day's login bonus state from the server, then shows event bonuses one at a time
 * before the normal monthly bonus. Initialize sends the request; the success handler stores the
 * JSON and sets isReady and isLoadSuccess. OpenWindow starts the event chain, which falls through
 * to the normal bonus or to Next. Each bonus window animates today's node, and a tap sends
 * ReceiveLoginBonus; on success the reward is added locally and shown in the get window.
 * isConnection blocks a second request while one is pending. Closing the get window either
 * advances eventIndex or calls Next.
 */
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

/// <summary>
/// ログインボーナスウインドウ
/// </summary>
public class LoginBonusWindow : AutoOpenWindow{
    /// <summary>
    /// 通常ログインボーナス処理用のJsonデータ
    /// </summary>
    public class LoginBonusJson : JsonBase{
        //ログインボーナスフラグ
        public int loginBonusFlag;

        //通常ログインボーナスの情報
        public LoginBonus loginBonus;

        //イベントログインボーナスフラグ
        public int eventLoginBonusFlag;

        //イベントログインボーナスの情報
        public List<LoginBonus> eventLoginBonus = new List<LoginBonus>();

        //通常・イベントログインボーナス用共通情報
        [Serializable]
        public class LoginBonus{
            //ログインボーナスインデックス
            public int id;

            //イベントフラグ (0:通常 、1: イベント)
            public int event_flag;

            //ログインボーナス情報
            public string reward_info;

            //日本語でのタイトル
            public string title_jp;

            //英語でのタイトル
            public string title_en;

            //現在取得可能なインデックス
            public int currentCount;

            //ログインボーナスの設定数
            public int totalCount;
            /// <summary> 1から31日分の配列 </summary>
            public List<NormalInfo> normalInfoList;
            /// <summary> 日付に関係ない配列 </summary>
            public List<BuyManager.Item> eventItemList;

            /// <summary>
            /// Parses reward_info once and caches the result, for example "1&amp;a/b,0&amp;c"
            /// becomes day 1 with rewards a and b plus day 0 with reward c. Later calls return the
            /// cached list.
            /// </summary>
            public List<NormalInfo> NormalInfoList{
                get{
                    if(normalInfoList != null){
                        return normalInfoList;
                    }

                    normalInfoList = new List<NormalInfo>();
                    string[] daySplit = reward_info.Split(',');
                    if(daySplit != null){
                        for(int i = 0, iMax = daySplit.Length; i < iMax; i++){
                            string[] valueSplit = daySplit[i].Split('&');
                            // Pieces without an '&' part are dropped; int.Parse below throws if
                            // the day part is not an integer.
                            if(valueSplit == null || valueSplit.Length < 2){
                                continue;
                            }
                            int day = int.Parse(valueSplit[0]);
                            // 報酬を作る
                            string[] rewardSplit = valueSplit[1].Split('/');
                            List<BuyManager.Item> rewardList = new List<BuyManager.Item>();
                            if(rewardSplit != null){
                                for(int j = 0, jMax = rewardSplit.Length; j < jMax; j++){
                                    BuyManager.Item item = BuyManager.Item.Create(rewardSplit[j]);
                                    if(item != null){
                                        rewardList.Add(item);
                                    }
                                }
                            }
                            // 配列が1以上なら追加する
                            if(rewardList.Count > 0){
                                NormalInfo info = new NormalInfo();
                                info.day = day;
                                info.rewardList = rewardList;
                                normalInfoList.Add(info);
                            }
                        }
                    }

                    return normalInfoList;
                }
            }
            /// <summary>
            /// 指定したindexを取得する
            /// </summary>
            public NormalInfo GetNormalInfo(int day){
                for(int i = 0, iMax = NormalInfoList.Count; i < iMax; i++){
                    if(NormalInfoList[i].day == day){
                        return NormalInfoList[i];
                    }
                }
                return null;
            }
            /// <summary>
            /// 指定された日数に応じたアイテムを返す
            /// </summary>
            public BuyManager.Item GetNormalReward(int day){
                // day is zero-based here while NormalInfo.day is one-based, so day 0 looks for the
                // entry with day 1. The first reward of a matching fixed entry wins; otherwise
                // dayList ends up holding every fixed day.
                List<NormalInfo> list = NormalInfoList;
                List<int> dayList = new List<int>();
                for(int i = 0, iMax = list.Count; i < iMax; i++){
                    if(list[i].day == day + 1){
                        return list[i].rewardList[0];
                    }else if(list[i].day > 0){
                        dayList.Add(list[i].day);
                    }
                }
                // 固定がなかったらランダムとみなす
                int index = 0;
                NormalInfo randomInfo = GetNormalInfo(0);
                // Counts the earlier days that had no fixed reward and cycles through the day-0
                // list. With fixed day 3, random rewards [A, B] and day 4, days 1, 2 and 4 are
                // random, index goes 1, 0, 1 and B is returned.
                for(int i = 0; i < day; i++){
                    if(!dayList.Contains(i + 1)){
                        index++;
                        if(index >= randomInfo.rewardList.Count){
                            index = 0;
                        }
                    }
                }
                return randomInfo.rewardList[index];
            }

            /// <summary>
            /// 報酬リスト
            /// </summary>
            public List<BuyManager.Item> EventItemList{
                get{
                    if(eventItemList != null){
                        return eventItemList;
                    }
                    eventItemList = new List<BuyManager.Item>();

                    // Event rewards are a flat comma list; strings that Create rejects are
                    // skipped, so the positions of later items shift down.
                    string[] rewardInfoSplit = reward_info.Split(',');
                    if(rewardInfoSplit != null){
                        for(int i = 0, iMax = rewardInfoSplit.Length; i < iMax; i++){
                            var item = BuyManager.Item.Create(rewardInfoSplit[i]);
                            if(item != null){
                                eventItemList.Add(item);
                            }
                        }
                    }

                    return eventItemList;
                }
            }
            /// <summary>
            /// 指定したインデックスの報酬を取得する
            /// </summary>
            public BuyManager.Item GetEventReward(int day){
                // Returns null when day is past the end of the parsed list rather than throwing.
                if(EventItemList == null || EventItemList.Count <= day){
                    return null;
                }
                return EventItemList[day];
            }

            /// <summary>
            /// 通常報酬用のデータ
            /// </summary>
            public class NormalInfo{
                /// <summary> 何日目かのインデックス </summary>
                public int day;
                /// <summary> 報酬アイテムリスト </summary>
                public List<BuyManager.Item> rewardList;
            }
        }
    }

    /// <summary> Json格納用 </summary>
    private LoginBonusJson loginBonusJson;

    /// <summary> 通信中 </summary>
    private bool isConnection;

    [SerializeField]
    [Header("通常")]
    /// <summary>
    /// 通常ログインボーナス用ウインドウ
    /// </summary>
    private Window normalWindow = null;

    /// <summary> ノードオブジェクト </summary>
    [SerializeField]
    private LoginBonusNode normalNodeBase = null;

    /// <summary> 何日目かのテキスト </summary>
    [SerializeField]
    private Text normalLoginCountText = null;

    /// <summary> タップ用のテキスト </summary>
    [SerializeField]
    private Text normalTapText = null;

    /// <summary> リストデータ </summary>
    private List<LoginBonusNode> normalNodeList = new List<LoginBonusNode>();

    [SerializeField]
    [Header("イベント")]
    /// <summary>
    /// イベントログインボーナス用ウインドウ
    /// </summary>
    private Window eventWindow = null;

    /// <summary> ノードオブジェクト </summary>
    [SerializeField]
    private LoginBonusNode eventNodeBase = null;

    /// <summary> タイトルのテキスト </summary>
    [SerializeField]
    private Text eventTitleText = null;

    /// <summary> 報酬を表すノード </summary>
    [SerializeField]
    private GetNode eventRewardNode = null;

    /// <summary> タップ用のテキスト </summary>
    [SerializeField]
    private Text eventTapText = null;

    /// <summary> リストデータ </summary>
    private List<LoginBonusNode> eventNodeList = new List<LoginBonusNode>();

    /// <summary> 何番目のデータか </summary>
    private int eventIndex;

    // イベントで元が4を超える場合2段に分ける
    private const int eventIconTwinNum = 4;
    // アイコン同士の間隔
    private const float eventIconSpan = 70f;

    [SerializeField]
    /// <summary> ゲットウインドウ </summary>
    private Window getWindow = null;

    /// <summary> ノードオブジェクト </summary>
    [SerializeField]
    private GetNode getNode = null;

    /// <summary> パネルを閉じる時のアクション </summary>
    private Action closeStartAction;

    /// <summary> 閉じた時のアクション </summary>
    private Action closeCompleteAction;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(){
        // Set before the request so taps are ignored until a reply arrives; both outcomes set
        // isReady so the caller stops waiting.
        isConnection = true;
        new JsonController<LoginBonusJson>(Url.LoginBonus("GetLoginBonus"), (json) =>{
            // 通信成功時の処理
            SuccessGetLoginBonus(json);
        }, () =>{
            // 通信失敗時の処理
            isLoadSuccess = false;
            isReady = true;
            isConnection = false;
        }, "generate_id", MainManager.User.GenerateId,
        "os", 0);
    }

    /// <summary>
    /// ウインドウを開く時の内容
    /// </summary>
    protected override void OpenWindow(){
        // An event bonus takes precedence; OpenEvent falls back to the normal bonus itself once
        // every event entry has been handled.
        if(loginBonusJson.eventLoginBonusFlag == 1){
            OpenEvent();
        }else if(loginBonusJson.loginBonusFlag == 1){
            OpenNormal();
        }
    }

    /// <summary>
    /// 通信からログインボーナス情報を受け取った時の処理
    /// </summary>
    private void SuccessGetLoginBonus(LoginBonusJson json){
        isConnection = false;
        isReady = true;

        // A reply with neither flag set counts as a failed load, so there is nothing to show;
        // loginBonusJson keeps its previous value.
        if(json == null ||
           (json.loginBonusFlag == 0 &&
            json.eventLoginBonusFlag == 0)){
            isLoadSuccess = false;
            return;
        }

        isLoadSuccess = true;
        loginBonusJson = json;
    }

    #region 通常のログインボーナス

    /// <summary>
    /// 通常のログインボーナスを開く
    /// </summary>
    private void OpenNormal(){
        // リスト化
        var info = loginBonusJson.loginBonus;

        //既存オブジェクトを表示
        normalNodeBase.gameObject.SetActive(true);
        // One node per configured day, reusing clones of normalNodeBase and creating more only
        // when the pool is short.
        for(int i = 0; i < info.totalCount; i++){
            //足りなかったら複製
            if(normalNodeList.Count <= i){
                var obj = GameObject.Instantiate(normalNodeBase);
                obj.transform.SetParent(normalNodeBase.transform.parent, false);
                normalNodeList.Add(obj);
            }
            //値設定
            normalNodeList[i].Initialize(info.GetNormalReward(i), info.currentCount > i, FinishNormalGetAnimation);
            normalNodeList[i].gameObject.SetActive(true);
        }
        //余りのノードを非表示
        for(int i = info.totalCount; i < normalNodeList.Count; i++){
            normalNodeList[i].gameObject.SetActive(false);
        }
        //既存オブジェクトを非表示にする
        normalNodeBase.gameObject.SetActive(false);

        // The shown count is totalLogin plus one, so it includes the current login before
        // LoginBonusAction runs.
        normalLoginCountText.text = Localization.GetText("t101")
                                    + (SaveData.Instance.totalLogin + 1).ToString()
                                    + Localization.GetText("t102");
        // The tap hint stays hidden until FinishNormalGetAnimation shows it after today's node has
        // animated.
        normalTapText.gameObject.SetActive(false);
        normalWindow.openCompleteEvent.AddListener(delegate{
            OpenCompleteNormal();
        });
        normalWindow.openFlag = true;
    }
    /// <summary>
    /// ウインドウを開ききったときの処理
    /// </summary>
    private void OpenCompleteNormal(){
        // 今日のアニメーションを開始する
        normalNodeList[loginBonusJson.loginBonus.currentCount].StartGetAnimation();
    }
    /// <summary>
    /// 通常ログインボーナスの取得アニメーションが終わったとき
    /// </summary>
    private void FinishNormalGetAnimation(){
        normalTapText.gameObject.SetActive(true);
        normalTapText.transform.SetLocalPositionX(1f);
        normalTapText.transform.SetLocalPositionX(0f);
    }
    /// <summary>
    /// 通常ログインボーナスの画面をタップしたときの処理
    /// </summary>
    public void ClickNormalButton(){
        // isConnection inside SendReceiveLoginBonus turns repeated taps into no-ops while the
        // request is pending.
        SendReceiveLoginBonus(loginBonusJson.loginBonus.id, SuccessReceiveNormalLoginBonus);
    }
    /// <summary>
    /// 通常のログインボーナスの受け取りが成功したとき
    /// </summary>
    private void SuccessReceiveNormalLoginBonus(JsonBase json){
        isConnection = false;
        // 受け取った際の処理
        SaveData.Instance.LoginBonusAction();

        // Uses the same currentCount index that OpenCompleteNormal animates, so the granted item
        // matches the highlighted node.
        BuyManager.Item reward = loginBonusJson.loginBonus.GetNormalReward(loginBonusJson.loginBonus.currentCount);
        // 報酬処理
        BuyManager.AddItem(reward);

        // The normal window starts closing as soon as the get window is dismissed; Next runs only
        // after the get window has finished closing.
        OpenGet(reward, () =>{
            normalWindow.openFlag = false;
        }, () =>{
            Next();
        });
    }

    #endregion
    #region イベントのログインボーナス

    /// <summary>
    /// イベントのログインボーナスを開く
    /// </summary>
    private void OpenEvent(){
        // 何もない場合は次へ移行する
        if(loginBonusJson.eventLoginBonus.Count <= eventIndex){
            // Once eventIndex has passed every event entry, control goes to the normal bonus if
            // its flag is set, otherwise to Next.
            if(loginBonusJson.loginBonusFlag == 1){
                OpenNormal();
            }else{
                Next();
            }
            return;
        }

        // 内容を設定する
        var info = loginBonusJson.eventLoginBonus[eventIndex];

        // アイコンを作る
        CreateEventBonusIcon(info.totalCount);
        // Relies on CreateEventBonusIcon having grown eventNodeList to at least totalCount
        // entries.
        for(int i = 0; i < info.totalCount; i++){
            eventNodeList[i].Initialize(info.GetEventReward(i), info.currentCount > i, FinishEventGetAnimation);
        }

        // テキストを作る
        eventTitleText.text = SaveData.Instance.japanese ? info.title_jp : info.title_en;
        // Turns literal backslash-n sequences in the title into real line breaks.
        eventTitleText.text = eventTitleText.text.Replace(@"\n", "\n");
        // The reward preview shows the item at currentCount, the one that will be granted on tap.
        eventRewardNode.Initialize(info.GetEventReward(info.currentCount), false, "x");
        eventTapText.gameObject.SetActive(false);

        //開き切った直後の処理
        eventWindow.openCompleteEvent.RemoveAllListeners();
        // Listeners are cleared first because OpenEvent runs again for each event entry; otherwise
        // earlier handlers would also fire.
        eventWindow.openCompleteEvent.AddListener(delegate { OpenCompleteEvent(); });

        eventWindow.openFlag = true;
    }
    /// <summary>
    /// アイコンを作る
    /// </summary>
    private void CreateEventBonusIcon(int count){
        List<int> twinCountList = new List<int>();
        // 4を超えるなら同じ数になるように分割する
        if(count > eventIconTwinNum){
            // Above four icons the set is split into two rows with the extra icon on the lower
            // row; for example 7 gives rows of 3 and 4.
            int upperRowCount = count / 2;
            twinCountList.Add(upperRowCount);
            twinCountList.Add(count - upperRowCount);
        }else{
            twinCountList.Add(count);
        }

        int objIdx = 0;
        //既存オブジェクトを表示
        eventNodeBase.gameObject.SetActive(true);
        for(int j = 0; j < twinCountList.Count; j++){
            // Rows are centred vertically: with two rows y is 35 and -35, and a single row sits at
            // 0.
            float y = ((twinCountList.Count - 1) * (eventIconSpan / 2)) - eventIconSpan * j;
            for(int i = 0; i < twinCountList[j]; i++, objIdx++){
                //足りなかったら複製
                if(eventNodeList.Count <= objIdx){
                    var obj = GameObject.Instantiate(eventNodeBase);
                    obj.transform.SetParent(eventNodeBase.transform.parent, false);
                    eventNodeList.Add(obj);
                }
                eventNodeList[objIdx].gameObject.SetActive(true);
                //位置関係
                var x = (-eventIconSpan / 2) * (twinCountList[j] - 1) + eventIconSpan * i;
                eventNodeList[objIdx].transform.SetLocalPosition(x, y);
            }
        }
        //余りのノードを非表示
        for(int i = count; i < eventNodeList.Count; i++){
            eventNodeList[i].gameObject.SetActive(false);
        }
        //既存オブジェクトを非表示にする
        eventNodeBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// ウインドウを開ききったときの処理
    /// </summary>
    private void OpenCompleteEvent(){
        // 今日のアニメーションを開始する
        eventNodeList[loginBonusJson.eventLoginBonus[eventIndex].currentCount].StartGetAnimation();
    }

    /// <summary>
    /// 取得アニメーションが終わったとき
    /// </summary>
    private void FinishEventGetAnimation(){
        eventTapText.gameObject.SetActive(true);
        eventTapText.transform.SetLocalPositionX(1f);
        eventTapText.transform.SetLocalPositionX(0f);
    }
    /// <summary>
    /// イベントのログインボーナスの画面をタップしたときの処理
    /// </summary>
    public void ClickEventButton(){
        // Receives the entry at eventIndex; SuccessReceiveEventLoginBonus then grants the reward
        // at its currentCount.
        SendReceiveLoginBonus(loginBonusJson.eventLoginBonus[eventIndex].id, SuccessReceiveEventLoginBonus);
    }

    /// <summary>
    /// イベントのログインボーナスの受け取りが成功したとき
    /// </summary>
    private void SuccessReceiveEventLoginBonus(JsonBase json){
        isConnection = false;

        var reward = loginBonusJson.eventLoginBonus[eventIndex].GetEventReward(loginBonusJson.eventLoginBonus[eventIndex].currentCount);
        // 報酬処理
        BuyManager.AddItem(reward);

        // After the get window closes, the next event entry opens, or the chain falls through to
        // the normal bonus or to Next.
        OpenGet(reward, () =>{
            eventWindow.openFlag = false;
        }, () =>{
            eventIndex++;
            OpenEvent();
        });
    }

    #endregion
    #region 共通部分

    /// <summary>
    /// 送信データ
    /// </summary>
    private void SendReceiveLoginBonus(int id, Action<JsonBase> successAction){
        // Ignores the call while a request is pending. Success handlers must clear isConnection
        // themselves; the failure callback clears it here.
        if(isConnection){
            return;
        }
        isConnection = true;
        new JsonController<JsonBase>(Url.LoginBonus("ReceiveLoginBonus"), (json) =>{
            // 通信成功時
            successAction(json);
        }, () =>{
            // 通信失敗時
            isConnection = false;
        }, "generate_id", MainManager.User.GenerateId,
        "id", id);
    }

    /// <summary>
    /// ゲットウインドウを開く
    /// </summary>
    private void OpenGet(BuyManager.Item reward, Action closeStartAction, Action closeCompleteAction){
        // Stored so that ClickCloseGet can run them; each call replaces the previous pair.
        this.closeStartAction = closeStartAction;
        this.closeCompleteAction = closeCompleteAction;
        getNode.Initialize(reward, false, "x");
        getWindow.openFlag = true;
    }

    /// <summary>
    /// ゲットウインドウを閉じる時(クリックした時の処理)
    /// </summary>
    public void ClickCloseGet(){
        // Runs at once so the bonus window closes together with the get window.
        if(closeStartAction != null){
            closeStartAction();
        }
        // Cleared before adding so only the current completion action fires when the get window
        // finishes closing.
        getWindow.closeCompleteEvent.RemoveAllListeners();
        getWindow.closeCompleteEvent.AddListener(delegate{
            if(closeCompleteAction != null){
                closeCompleteAction();
            }
        });
        getWindow.openFlag = false;
    }

    #endregion
}
