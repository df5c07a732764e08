/*
 * Drives the cat dictionary screen. It shows a list of cat types, then a list of the owned
 * individual cats of one type, and acts when one of those cats is tapped. Start reads the active
 * scene name once to choose house, studio or contest mode, and Update refreshes the capacity text
 * and the growth notice every frame. OpenAllList fills pooled type nodes whose click calls
 * ClickTypeIcon, which fills pooled identity nodes whose click calls ClickIdentityIcon. That
 * method saves a favorite, opens the size window for a finished baby, unplaces a cat from the
 * other location, or calls placementFunc. Main and studio tutorial phases advance as these windows
 * open and close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
///  ビジュアル図鑑ウィンドウコントローラ
/// </summary>
public class CatVisualDictionaryWindow : MonoBehaviour
{
    #region Serialize Variables
    /// <summary>
    ///  ウィンドウ類-------------------
    /// </summary>

    [SerializeField, Header("すべて")] private Window allListWindow = default;
    /// <summary>
    /// Template for type nodes. It is switched on only while OpenAllList clones and fills nodes,
    /// then switched off so the template itself never appears in the list.
    /// </summary>
    [SerializeField] private CatTypeNode catTypeNodeBase = default;

    /// <summary>
    /// Pool of cloned type nodes reused across OpenAllList calls. It only grows; surplus nodes are
    /// hidden rather than destroyed.
    /// </summary>
    private List<CatTypeNode> catTypeNodeList = new List<CatTypeNode>();

    [SerializeField, Header("種類")] private Window typeListWindow = default;
    [SerializeField] private Text typeListText = default;
    [SerializeField] private CatIdentityNode catIdentityNodeBase = default;
    [SerializeField] private CatSizeWindow catSizeWindow = default;

    /// <summary>
    /// Pool of cloned identity nodes, reused by ClickTypeIcon the same way as the type node pool.
    /// </summary>
    private List<CatIdentityNode> catIdentityNodeList = new List<CatIdentityNode>();

    [SerializeField, Header("詳細")] private CatStatusWindow statusWindow = default;

    [SerializeField, Header("インフォメーション")] private Window informationWindow = default;
    [SerializeField] private Text informationText = default;

    [SerializeField, Header("上限購入ウィンドウ")] private CatLimitWindow catLimitWindow = default;
    [SerializeField] private GameObject limitWindowButton = default;

    [SerializeField, Header("チュートリアル")] private ScrollRect listScroll = default;

    [SerializeField, Header("ヘルプ")] private HelpWindow helpWindow = default;
    #endregion

    #region Private Variables
    /// <summary>
    /// Set by OpenAllList and read later by ClickTypeIcon and ClickIdentityIcon, so the mode stays
    /// in effect for the type and identity lists opened after it.
    /// </summary>
    private bool selectFavorite;
    [SerializeField] private Text[]    capacityTexts = default;
    /// <summary>
    /// Both flags false means neither the House nor the ContestStage scene. The rest of the class
    /// treats that case as the studio.
    /// </summary>
    private bool                       isHouse;
    private bool                       isContest;
    #endregion

    #region Public Variables
    public ContestStageThemeWindow contestThemeWindow = default;
    public Func<MstCat, UserCatData, bool> placementFunc;
    public Action<MstCat, UserCatData> favoriteAction;
    #endregion

    #region Main Functions
    void Start()
    {
        // Exact scene name comparison. Any other scene name leaves both flags false, which is
        // treated as studio mode.
        isHouse     = SceneManager.GetActiveScene().name == "House";
        isContest   = SceneManager.GetActiveScene().name == "ContestStage";
        // The limit purchase button is hidden in contest mode, where the capacity comes from the
        // contest data instead of a purchasable limit.
        limitWindowButton.SetActive(!isContest);
    }

    void Update()
    {
        UpdateCapacity();
        CheckGrowthBaby();
    }

    /// <summary>
    ///  容量テキスト更新
    /// </summary>
    public void UpdateCapacity()
    {
        // In contest mode with no theme window or no contest data, this stays empty, so every
        // capacity text is cleared.
        string text = string.Empty;

        // 猫タワーまたはスタジオ
        if (!isContest)
        {
            int capacity = isHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio;
            // Counts the saved cats flagged for the current location. For example, 3 cats flagged
            // house with catCapacityHouse 10 gives "3/10".
            text = SaveData.Instance.GetUserCatDataFromUseFlag(isHouse ? UseFlag.house : UseFlag.studio).Count + "/" + capacity;
        }
        // 猫コンテスト
        else if ((contestThemeWindow != null) && (contestThemeWindow.mstContest != null))
        {
            // Shows the number of cats selected for the contest over the contest's cat field, for
            // example 2 selected of 4 gives "2/4".
            text = contestThemeWindow.selectCatList.Count + "/" + contestThemeWindow.mstContest.cat;
        }

        // テキスト更新
        for (int i = 0, max = capacityTexts.Length; i < max; i++)
        {
            // Null entries in the serialized array are skipped instead of throwing.
            if (capacityTexts[i] != null)
            {
                capacityTexts[i].text = text;
            }
        }
    }

    /// <summary>
    ///  育成猫完成チェック
    /// </summary>
    private void CheckGrowthBaby()
    {
        // Runs every frame from Update, so the notice follows wait values as they change.
        List<UserCatData> userCatList = SaveData.Instance.GetMixUserCatData(MainGameMode.Baby);
        // No baby cats at all clears the notice.
        if ((userCatList == null) || (userCatList.Count == 0))
        {
            UINotice.SetNotice(UINoticeType.GrowthBaby, false);
            return;
        }

        // 育成猫の数だけ回す
        for (int i = 0, max = userCatList.Count; i < max; i++)
        {
            // 育成時間が0以下だったらNotice出して終了
            if (userCatList[i].wait <= 0)
            {
                // The first baby whose wait has reached zero or below turns the notice on, and the
                // remaining cats are not checked.
                UINotice.SetNotice(UINoticeType.GrowthBaby, true);
                return;
            }
        }

        // ここに到達したら完成された育成猫が一つも無かったのでNoticeは無し
        UINotice.SetNotice(UINoticeType.GrowthBaby, false);
    }
    #endregion

    #region Click Functions
    /// <summary>
    ///  全リストウィンドウを開く
    /// </summary>
    public void OpenAllList(bool selectFavorite)
    {
        this.selectFavorite = selectFavorite;
        List<MstCat> mstCatList = MstData.CatList;
        int num = 0;

        // The template is made active first so the clones copied from it start active.
        catTypeNodeBase.gameObject.SetActive(true);
        for (int i = 0, max = mstCatList.Count; i < max; i++)
        {
            // 公開フラグ無効＆所持なし
            if ((mstCatList[i].disable == 1) && (SaveData.Instance.GetCatPossesionNum(mstCatList[i].id) == 0))
            {
                continue;
            }

            // 生成象徴ノードリストが足りてない場合に複製する
            if (catTypeNodeList.Count <= num)
            {
                CatTypeNode clone = Instantiate(catTypeNodeBase);
                // Passing false keeps the clone's local layout under the shared parent instead of
                // keeping its world position.
                clone.transform.SetParent(catTypeNodeBase.transform.parent, false);
                clone.clickAction = ClickTypeIcon;
                catTypeNodeList.Add(clone);
            }
            catTypeNodeList[num].InitializeDictionary(mstCatList[i], selectFavorite, isContest);
            catTypeNodeList[num].gameObject.SetActive(true);
            num++;
        }

        // 生成象徴ノードリストの余りを非表示にする
        for (int i = num, max = catTypeNodeList.Count; i < max; i++)
        {
            catTypeNodeList[i].gameObject.SetActive(false);
        }
        catTypeNodeBase.gameObject.SetActive(false);

        allListWindow.openFlag = true;
        if (MainTutorial.IsTutorial)
        {
            // Only these two main tutorial phases advance here; any other phase leaves the
            // tutorial unchanged.
            switch (SaveData.Instance.mainTutorial)
            {
                case (int)MainTutorial.Phase.OpenCatList:     MainTutorial.SetData(MainTutorial.Phase.SelectMongrel);      break;  // 完全猫＆背景６
                case (int)MainTutorial.Phase.OpenCatList2:      MainTutorial.SetData(MainTutorial.Phase.OpenLimitWindow);   break;  // 上限購入ウインドウを開く
            }
        }
        else if (StudioTutorial.IsTutorial)
        {
            // The studio tutorial is set on every open while it is active, with no check of its
            // current phase.
            StudioTutorial.SetData(StudioTutorial.Phase.SelectMongrel);
        }
    }

    /// <summary>
    ///  全リストウィンドウを閉じる
    /// </summary>
    public void CloseAllListWindow()
    {
        allListWindow.openFlag = false;

        if (MainTutorial.IsTutorial)
        {
            switch (SaveData.Instance.mainTutorial)
            {
                case (int)MainTutorial.Phase.CloseCatList:     MainTutorial.SetData(MainTutorial.Phase.LevelDescription);   break;  // 完全猫のレベル説明
                case (int)MainTutorial.Phase.CloseCatList2:      MainTutorial.SetData(MainTutorial.Phase.LastSpurt);         break;  // ビジュアルの使い方：ラストスパート
            }
        }
        else if (StudioTutorial.IsTutorial)
        {
            StudioTutorial.SetData(StudioTutorial.Phase.CaptureReady);
        }
    }

    /// <summary>
    ///  猫アイコンタッチ時処理
    /// </summary>
    /// <param name="mstCat"></param>
    public void ClickTypeIcon(MstCat mstCat)
    {
        // Line breaks in the name are removed so it fits the single-line header.
        typeListText.text = mstCat.GetName().Replace("\n", string.Empty);
        Sprite originSprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
        List<UserCatData> userCatDataList = SaveData.Instance.GetUserCatDataList(mstCat.id);

        catIdentityNodeBase.gameObject.SetActive(true);
        // One identity node is shown for each entry returned by GetUserCatDataList for this cat
        // id.
        for (int i = 0, max = userCatDataList.Count; i < max; i++)
        {
            // 生成象徴ノードリストが足りてない場合に複製する
            if (catIdentityNodeList.Count <= i)
            {
                CatIdentityNode clone = Instantiate(catIdentityNodeBase);
                clone.transform.SetParent(catIdentityNodeBase.transform.parent, false);
                clone.clickAction = ClickIdentityIcon;
                clone.pressAction = PressIdentityIcon;
                clone.warningAction = OpenInformation;
                catIdentityNodeList.Add(clone);
            }
            catIdentityNodeList[i].InitializeDictionary(mstCat, userCatDataList[i], originSprite, selectFavorite, isContest);
            catIdentityNodeList[i].gameObject.SetActive(true);
        }

        // 生成象徴ノードリストの余りを非表示にする
        for (int i = userCatDataList.Count, max = catIdentityNodeList.Count; i < max; i++)
        {
            catIdentityNodeList[i].gameObject.SetActive(false);
        }
        catIdentityNodeBase.gameObject.SetActive(false);

        typeListWindow.openFlag = true;
        if (MainTutorial.IsTutorial)
        {
            switch (SaveData.Instance.mainTutorial)
            {
                case (int)MainTutorial.Phase.SelectMongrel:     MainTutorial.SetData(MainTutorial.Phase.PlacementMongrel);     break;  // 完全猫タッチでウィンドウが閉じる
                case (int)MainTutorial.Phase.SelectRagdoll:      MainTutorial.SetData(MainTutorial.Phase.PlacementRagdoll);    break;  // ラグドールタッチでウィンドウが閉じる
            }
        }
        else if (StudioTutorial.IsTutorial)
        {
            StudioTutorial.SetData(StudioTutorial.Phase.PlacementMongrel);
        }
    }

    /// <summary>
    ///  種類ウィンドウの閉じるボタン
    /// </summary>
    public void CloseTypeWindow()
    {
        typeListWindow.openFlag = false;

        if (MainTutorial.IsTutorial)
        {
            switch (SaveData.Instance.mainTutorial)
            {
                case (int)MainTutorial.Phase.CloseCatIdentityWindow:      MainTutorial.SetData(MainTutorial.Phase.CloseCatList);     break;  // 完全猫の種類選択ウィンドウ閉じる
                case (int)MainTutorial.Phase.CloseCatIdentityWindow2:       MainTutorial.SetData(MainTutorial.Phase.CloseCatList2);   break;  // ラグドール→ビーン説明ウィンドウを閉じる
            }
        }
        else if (StudioTutorial.IsTutorial)
        {
            StudioTutorial.SetData(StudioTutorial.Phase.CloseCatList);
        }
    }

    /// <summary>
    ///  猫アイコンタッチ時処理
    /// </summary>
    /// <param name="mstCat"></param>
    /// <param name="userCat"></param>
    public void ClickIdentityIcon(MstCat mstCat, UserCatData userCat)
    {
        // 好きな猫を選ぶウィンドウの場合
        if (selectFavorite)
        {
            // The favorite is stored before the callback runs, so favoriteAction already sees the
            // saved values.
            SaveData.Instance.favoriteNo = mstCat.id;
            SaveData.Instance.favoriteIdentity = userCat.identity;

            // 好きな猫を選ぶクラスに通知
            if (favoriteAction != null) favoriteAction(mstCat, userCat);

            // Rebuilds both lists so they reflect the new favorite, then closes the type window
            // and leaves the full list open.
            OpenAllList(selectFavorite);
            ClickTypeIcon(mstCat);
            typeListWindow.openFlag = false;
        }
        // 育成中の猫の場合
        else if ((userCat.mix == MainGameMode.Baby) && (userCat.wait <= 0))
        {
            // A baby cat whose wait has run out opens the size window. Its callback rebuilds the
            // full list once that window finishes.
            catSizeWindow.Open(userCat,
                               () =>
                               {
                                   OpenAllList(selectFavorite);
                               });
            typeListWindow.openFlag = false;
        }
        // 猫タワー配置中のものを選んだ場合＆スタジオ配置中のものを選んだ場合は配置解除
        else if (!isContest &&
                 ((isHouse && (userCat.useFlag == (int)UseFlag.studio)) ||
                 (!isHouse && (userCat.useFlag == (int)UseFlag.house))))
        {
            userCat.useFlag = (int)UseFlag.NotPlacement;
            ClickTypeIcon(mstCat);
        }
        else
        {
            // 配置処理を行い、配置できた場合
            if ((placementFunc != null) && placementFunc(mstCat, userCat))
            {
                OpenAllList(selectFavorite);
                ClickTypeIcon(mstCat);

                // チュートリアルの配置完了の監視
                if (MainTutorial.IsTutorial)
                {
                    switch (SaveData.Instance.mainTutorial)
                    {
                        case (int)MainTutorial.Phase.PlacementMongrel:     MainTutorial.SetData(MainTutorial.Phase.CloseCatIdentityWindow);       break;  // 完全猫の配置後
                        case (int)MainTutorial.Phase.PlacementRagdoll:      MainTutorial.SetData(MainTutorial.Phase.CloseCatIdentityWindow2);     break;  // ラグドールかビーンの配置後
                    }
                }
                else if (StudioTutorial.IsTutorial)
                {
                    StudioTutorial.SetData(StudioTutorial.Phase.CloseCatIdentityWindow);
                }
            }
            else if (isContest)
            {
                // In contest mode, a failed placement shows the localized message for this key in
                // the information window.
                OpenInformation("t304");
            }
            else
            {
                // Outside contest mode, a failed placement opens the limit purchase window.
                OpenLimitWindow();
            }
        }
    }

    /// <summary>
    ///  猫アイコン長押し時処理
    /// </summary>
    /// <param name="mstCat"></param>
    /// <param name="userCat"></param>
    public void PressIdentityIcon(MstCat mstCat, UserCatData userCat)
    {
        statusWindow.Open(mstCat, userCat);
    }

    /// <summary>
    ///  インフォメーションウィンドウ表示
    /// </summary>
    /// <param name="key"></param>
    public void OpenInformation(string key)
    {
        // Also wired as warningAction on every identity node, so nodes can raise their own
        // messages through this method.
        informationText.text = Localization.GetText(key);
        informationWindow.openFlag = true;
    }

    /// <summary>
    ///  上限購入ウィンドウ表示
    /// </summary>
    public void OpenLimitWindow()
    {
        // Scenes with no limit window assigned simply skip the call.
        if (catLimitWindow != null)
        {
            catLimitWindow.Open();
        }
    }
    #endregion

    #region Tutorial
    public void InitializeMainTutorial()
    {
        // Scrolling is locked during the main tutorial and unlocked again by FinishMainTutorial.
        listScroll.enabled = false;
    }

    public void FinishMainTutorial()
    {
        listScroll.enabled = true;
    }
    #endregion

    #region Help
    /// <summary>
    ///  ビジュアル図鑑説明ウィンドウを開く
    /// </summary>
    public void OpenHelp()
    {
        helpWindow.ClickNode(3);
    }
    #endregion
}
