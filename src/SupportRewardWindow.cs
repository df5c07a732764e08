/*
 * Checks with the server whether friend support and greeting rewards are waiting, and lists them
 * when the window auto-opens. Initialize stores the reply and uses its isReward flag as the load
 * result, so the window is opened only when there is something to claim. Open builds up to two
 * rows from the stored reply, one for support and one for greetings. Click asks the server to
 * reset the rewards; on success the amounts from the stored reply are added to SaveData, and Next
 * runs after the window has closed.
 */
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;

/// <summary>
/// 応援ボーナス受け取りウインドウ
/// </summary>
public class SupportRewardWindow : AutoOpenWindow{
    /// <summary>
    /// Holds a single reward summary with a name and a user count; GetName substitutes the
    /// localized no-name text when the name is empty.
    /// </summary>
    public class FriendSupportJson : JsonBase{
        public bool isReward;
        public string userName;
        public int userNum;

        public int coin;
        public int heart;

        /// <summary>
        /// 名前取得
        /// </summary>
        public string GetName(){
            if(string.IsNullOrEmpty(userName)){
                return Localization.GetText("NoName");
            }
            return userName;
        }
    }

    // 応援リストと挨拶リストを受け取る形式
    public class FriendRewardJson : JsonBase{

        // 応援リストと挨拶リスト両方の受け取りフラグ
        public bool isReward;
        // 応援リスト
        public FriendReward support;
        // 挨拶リスト
        public FriendReward greet;

        [System.Serializable]
        public class FriendReward{
            public bool isReward;
            public string userName;
            public int userNum;
            public List<int> valueList;

            /// <summary>
            /// アイテムタイプからデータ指定(1から始まる番号)
            /// </summary>
            public int GetValue(int idx){
                // idx is one-based and a missing list gives 0; for valueList [50, 3], GetValue(1)
                // is 50, GetValue(2) is 3 and GetValue(3) is 0.
                if(valueList == null){
                    return 0;
                }
                if(valueList.Count < idx){
                    return 0;
                }
                return valueList[idx - 1];
            }

            /// <summary>
            /// 名前取得
            /// </summary>
            public string GetName(){
                if(string.IsNullOrEmpty(userName)){
                    return Localization.GetText("NoName");
                }
                return userName;
            }
        }
    }

    /// <summary>
    /// Reply from CheckFriendReward; later the amounts granted on reset are read from here, not
    /// from the reset reply.
    /// </summary>
    private FriendRewardJson json;
    /// <summary>
    /// Guards against overlapping requests; it is set before each request and cleared on every
    /// outcome handled here.
    /// </summary>
    private bool isConnect;

    [SerializeField]
    private Window window = null;

    /// <summary> ノードオブジェクト </summary>
    [SerializeField]
    private SupportRewardNode nodeBase = null;

    private List<SupportRewardNode> nodeList = new List<SupportRewardNode>();

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(){
        isConnect = true;

        new JsonController<FriendRewardJson>(
            Url.Friend("CheckFriendReward"),
            (json) =>{
                SuccessCheckSupportReward(json);
            },() =>{
                isLoadSuccess = false;
                isReady = true;
                isConnect = false;
            }, "generate_id", MainManager.User.GenerateId);
    }

    /// <summary>
    /// ウインドウを開く時の内容
    /// </summary>
    protected override void OpenWindow(){
        Open();
    }

    /// <summary>
    /// 応援を取得した時
    /// </summary>
    private void SuccessCheckSupportReward(FriendRewardJson json){
        isConnect = false;

        this.json = json;
        // The window opens only if the server reports a pending reward, through the flag inherited
        // from AutoOpenWindow.
        isReady = true;

        // 必要があるかどうかだけ教えておく
        isLoadSuccess = json.isReward;
    }

    /// <summary>
    /// リストを開く
    /// </summary>
    private void Open(){
        int nodeIndex = 0;

        // 表示するノードデータを生成する
        nodeBase.gameObject.SetActive(true);
        // 応援の処理
        var data = json.support;

        // Shared by both rows, so zero or missing values add no entry for that category.
        List<BuyManager.Item> items = new List<BuyManager.Item>();

        if(data != null && data.isReward){
            //足りなかったら複製
            if(nodeList.Count <= nodeIndex){
                var obj = Instantiate(nodeBase);
                obj.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(obj);
            }
            string text = Localization.GetText("t388") + data.GetName();
            // With more than one sender the count is inserted between two localized fragments; a
            // single sender uses a separate ending.
            if(data.userNum > 1){
                // 他n名の
                text += Localization.GetText("t389") + data.userNum.ToString() + Localization.GetText("t390");
            }else{
                // 。
                text += Localization.GetText("t392");
            }

            // ゲーム内通貨
            int value = data.GetValue(1);
            // Support rewards use value 1 for coins and value 2 for heart shards; greeting rewards
            // use value 1 for pad points.
            if(value > 0){
                items.Add(new BuyManager.Item(BuyManager.Category.Coin, 0, value));
            }
            // ハートの欠片
            value = data.GetValue(2);
            if(value > 0){
                items.Add(new BuyManager.Item(BuyManager.Category.HeartShard, 0, value));
            }

            nodeList[nodeIndex].Initialize(text, items);
            nodeList[nodeIndex].gameObject.SetActive(true);
            nodeIndex++;
        }

        // 挨拶の処理
        data = json.greet;

        items.Clear();

        if(data != null && data.isReward){
            //足りなかったら複製
            if(nodeList.Count <= nodeIndex){
                var obj = Instantiate(nodeBase);
                obj.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(obj);
            }
            string text = Localization.GetText("t552") + data.GetName();
            if(data.userNum > 1){
                // 他n名の
                text += Localization.GetText("t553") + data.userNum.ToString() + Localization.GetText("t554");
            }else{
                // 。
                text += Localization.GetText("t555");
            }

            // ポイント
            int value = data.GetValue(1);
            if(value > 0){
                items.Add(new BuyManager.Item(BuyManager.Category.PadPoint, 0, value));
            }

            nodeList[nodeIndex].Initialize(text, items);
            nodeList[nodeIndex].gameObject.SetActive(true);
            nodeIndex++;
        }

        // 余りのノードは非表示
        for(int i = nodeIndex, iMax = nodeList.Count; i < iMax; i++){
            // At most two clones are in use; any extras from the pool are hidden.
            nodeList[i].gameObject.SetActive(false);
        }

        //既存オブジェクトを非表示にする
        nodeBase.gameObject.SetActive(false);

        window.openFlag = true;
    }

    /// <summary>
    /// クリックしたとき(閉じる)
    /// </summary>
    public void Click(){
        // Repeated taps while the reset request is pending are ignored.
        if(isConnect){
            return;
        }

        isConnect = true;

        new JsonController<FriendRewardJson>(
            Url.Friend("ResetReward"), (json) =>{
                SuccessResetSupport(json);
            }, () =>{
                // On failure an error is shown and the guard is cleared so the player can tap
                // again; no currency is granted.
                LoadingWindow.OpenError();
                isConnect = false;
            }, "generate_id", MainManager.User.GenerateId);
    }

    /// <summary>
    /// リセット完了したとき
    /// </summary>
    private void SuccessResetSupport(FriendRewardJson json){
        // 報酬受け渡し
        var data = this.json.support;
        // Grants the same amounts that Open displayed, because both read the stored check reply.
        if(data != null && data.isReward){
            int value = data.GetValue(1);
            if(value > 0){
                SaveData.Instance.coin += value;
            }
            value = data.GetValue(2);
            if(value > 0){
                SaveData.Instance.heartShard += value;
            }
        }

        data = this.json.greet;
        if(data != null && data.isReward){
            int value = data.GetValue(1);
            if(value > 0){
                SaveData.Instance.padPoint += value;
            }
        }

        isConnect = false;

        // 閉じたら次へ
        window.closeCompleteEvent.AddListener(delegate { Next(); });
        // Next is queued before the window closes so that it runs when the close completes.
        window.openFlag = false;
    }
}
