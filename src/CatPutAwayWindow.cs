/*
 * Shows the player's cats that belong to the current scene, either House or Studio, lets the
 * player pick one, and hands that pick to placementFunc. Open must run first: it clears the
 * selection, refreshes the capacity counter and fills a pool of clones made from nodeBase.
 * ClickNode records the picked cat and highlights its node; Click passes it to placementFunc. A
 * successful placement or UpgradeLimit then goes through Finish, which invokes finishAction and
 * closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 猫を家/スタジオに配置するための猫リスト
/// </summary>
public class CatPutAwayWindow : MonoBehaviour{
    [SerializeField]
    private Window window = null;

    /// <summary> 複製するベースノード </summary>
    [SerializeField]
    private CatPutAwayNode nodeBase = null;

    [SerializeField]
    private GameObject limitButtonObject = null;
    [SerializeField]
    private Text limitText = null;

    /// <summary>
    /// Set on each Open from the active scene name; it picks both the use flag and the capacity
    /// that are shown.
    /// </summary>
    private bool isHouse;
    /// <summary>
    /// Cleared by Open and set only by ClickNode, so Click does nothing until a node has been
    /// chosen after the window opened.
    /// </summary>
    private UserCatData userCat;
    /// <summary>
    /// Clones of nodeBase kept across Open calls; entries beyond the current count are hidden, not
    /// destroyed.
    /// </summary>
    private List<CatPutAwayNode> nodeList = new List<CatPutAwayNode>();

    /// <summary> 配置処理用の外部関数 </summary>
    public Func<MstCat, UserCatData, bool> placementFunc;

    /// <summary> 終了時に実行するアクション </summary>
    public UnityEvent finishAction;

    /// <summary>
    /// この画面を開く
    /// </summary>
    public void Open(){
        isHouse = SceneManager.GetActiveScene().name == "House";

        // 家情報取得
        userCat = null;
        int useFlag = isHouse ? (int)UseFlag.House : (int)UseFlag.Studio;

        // 収納数UPボタン
        limitButtonObject.SetActive(!CatLimitWindow.GetLimitMax(isHouse));
        // The counter is filled only while the button is visible; for example 3 cats with a
        // capacity of 5 gives "3/5".
        if(limitButtonObject.activeSelf){
            int limit = isHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio;
            int count = SaveData.Instance.GetUserCatDataFromUseFlag(isHouse ? UseFlag.House : UseFlag.Studio).Count;
            limitText.text = count.ToString() + "/" + limit.ToString();
        }

        // リスト化
        List<UserCatData> dataList = SaveData.Instance.UserCat.data;
        int nodeIndex = 0;
        nodeBase.gameObject.SetActive(true);
        for(int i = 0, iMax = dataList.Count; i < iMax; i++){
            if(dataList[i].useFlag != useFlag && MstData.GetMstCat(dataList[i].catNo) != null){
                continue;
            }

            // ノードを作る
            if(nodeList.Count <= nodeIndex){
                CatPutAwayNode node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                node.clickAction = ClickNode;
                nodeList.Add(node);
            }
            // nodeIndex counts only the cats that are listed, so clone k holds the k-th listed cat
            // whatever its position in dataList.
            nodeList[nodeIndex].Initialize(dataList[i], false);
            nodeList[nodeIndex].gameObject.SetActive(true);
            nodeIndex++;
        }
        // 余りのノードは非表示
        for(int i = nodeIndex, iMax = nodeList.Count; i < iMax; i++){
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);

        window.openFlag = true;
    }

    /// <summary>
    /// ノードをクリックした時
    /// </summary>
    public void ClickNode(UserCatData userCat){
        this.userCat = userCat;

        // 選択状態を更新
        for(int i = 0, iMax = nodeList.Count; i < iMax; i++){
            if(nodeList[i].gameObject.activeSelf){
                nodeList[i].SetSelect(nodeList[i].userCat == userCat);
            }
        }
    }

    /// <summary>
    /// 猫をクリックした時
    /// </summary>
    public void Click(){
        if(userCat == null){
            return;
        }

        // 選択された猫を配置
        if(placementFunc != null){
            MstCat mstCat = MstData.GetMstCat(userCat.catNo);
            // The window closes only when placementFunc returns true; on false the list stays open
            // and the selection is kept.
            if(placementFunc(mstCat, userCat)){
                Finish();
            }
        }
    }

    /// <summary>
    /// 収納数アップ処理
    /// </summary>
    public void UpgradeLimit(){
        // Ignored while the window is not open, so finishAction runs only from an open window.
        if(!window.openFlag){
            return;
        }
        Finish();
    }

    /// <summary>
    /// 終了
    /// </summary>
    private void Finish(){
        if(finishAction != null){
            finishAction.Invoke();
        }
        window.openFlag = false;
    }
}
