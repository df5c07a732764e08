/*
 * Runs the friend screens: it fetches friend data from the server, fills pooled list nodes for
 * friends, sent requests, incoming requests, visitors and recommendations, and sends the cancel,
 * reject, approve, request, release, search and greeting calls. The instance flag isConnecting
 * blocks a second request while one is pending, and each success or failure callback clears it.
 * Static fields (friendInfoJson, houseJson, UserId, visitPlace, IsVisit, friendIndex) survive
 * scene loads. Visit fetches a house, sets IsVisit and reloads the House scene, where Start sees
 * IsVisit and builds the visit UI instead of fetching the friend list. The value_1 code in a reply
 * picks which localized message is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using JALNEDOR.Json;

public class FriendWindow : MonoBehaviour
{

    /// <summary>
    /// One user's profile as it arrives in server replies. Derived values (the parsed date and the
    /// achievement counts) are computed on first use and cached in private fields.
    /// </summary>
    [System.Serializable]
    public class TblUserProfileDto
    {
        public int user_id;
        public string name;
        public int cat_no;
        public int cat_size;
        public int cat_exp;
        public int cat_dress;
        /// <summary>
        /// Underscore-separated integers, one per achievement type, read by InitializeAchieveList;
        /// for example "3_0_5" becomes [3, 0, 5].
        /// </summary>
        public string badge_all;
        /// <summary>
        /// Zero means no badge is shown. A negative value shows the alternate icon of badge
        /// Abs(value), as OpenProfile does.
        /// </summary>
        public int badge_select;
        public string comment;
        public string event_badge;//Event_Lucky_CatSummerFes_*-*_serialNo。-1と-2が未獲得と達成済み
        public string update_datetime;
        public bool isFriend;

        /// <summary>
        /// Cache for UpdateDatetime; the default DateTime value means it has not been parsed yet.
        /// </summary>
        private System.DateTime updateDatetime;

        public List<int> achieveList;//バッジに表示する達成数
        /// <summary>
        /// Set by InitializeAchieveList so later calls reuse achieveList instead of splitting
        /// badge_all again.
        /// </summary>
        private bool isInitializeAchieve;

        /// <summary>
        /// Falls back to the localized "NoName" text when name is null or empty.
        /// </summary>
        public string GetName()
        {
            if (string.IsNullOrEmpty(name))
            {
                return Localization.GetText("NoName");
            }
            return name;
        }

        /// <summary>
        /// Parses update_datetime with DateTime.Parse on first read and caches the result. An
        /// unparseable string makes DateTime.Parse throw.
        /// </summary>
        public System.DateTime UpdateDatetime
        {
            get
            {
                if (updateDatetime == default(System.DateTime))
                {
                    updateDatetime = System.DateTime.Parse(update_datetime);
                }
                return updateDatetime;
            }
        }

        /// <summary>
        /// The enum value is a 1-based position in achieveList: a type with value 3 reads
        /// achieveList[2]. A value past the end of the list returns 0, so a two-entry list asked
        /// for value 3 gives 0.
        /// </summary>
        public int GetAchieveStep(AchieveManager.AchieveType achieveType)
        {
            if (achieveList == null || !isInitializeAchieve)
            {
                InitializeAchieveList();
            }
            int index = (int)achieveType;
            if (achieveList.Count < index)
            {
                return 0;
            }
            return achieveList[index - 1];
        }

        /// <summary>
        /// Sums every entry, so "3_0_5" gives 8.
        /// </summary>
        public int GetFinishAchieveNum()
        {
            if (achieveList == null || !isInitializeAchieve)
            {
                InitializeAchieveList();
            }
            int num = 0;
            for (int i = 0, length = achieveList.Count; i < length; i++)
            {
                num += achieveList[i];
            }
            return num;
        }

        /// <summary>
        /// Empty segments are skipped, so "1__2_" yields [1, 2]. A segment that is not an integer
        /// makes int.Parse throw.
        /// </summary>
        private void InitializeAchieveList()
        {
            isInitializeAchieve = true;
            achieveList = new List<int>();
            var idArray = badge_all.Split('_');
            for (int i = 0, length = idArray.Length; i < length; i++)
            {
                if (!string.IsNullOrEmpty(idArray[i]))
                {
                    achieveList.Add(int.Parse(idArray[i].ToString()));
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read, with nothing cached. A null or empty event_badge gives
        /// an empty list, and the split rules match InitializeAchieveList.
        /// </summary>
        public List<int>  eventBadgeList
        {
            get
            {
                List<int> eventList = new List<int>();
                if (string.IsNullOrEmpty(event_badge))
                {
                    return eventList;
                }
                var idArray = event_badge.Split('_');
                for (int i = 0, length = idArray.Length; i < length; i++)
                {
                    if (!string.IsNullOrEmpty(idArray[i]))
                    {
                        eventList.Add(int.Parse(idArray[i].ToString()));
                    }
                }
                return eventList;
            }
        }

        /// <summary>
        /// Looks up the level in master data from the experience total. Returns 0 when no master
        /// entry matches.
        /// </summary>
        public int GetCatLevel()
        {
            var mstCatLevel = MstData.GetMstCatLevelFromExp(cat_exp);
            if (mstCatLevel == null)
            {
                return 0;
            }
            else
            {
                return mstCatLevel.level;
            }
        }

        /// <summary>
        /// Uses comment only when it is non-empty and passes MstData.CheckEmptyString. Otherwise it
        /// returns the localized placeholder.
        /// </summary>
        public string GetComment()
        {
            if (!string.IsNullOrEmpty(comment) && MstData.CheckEmptyString(comment))
            {
                return comment;
            }
            else
            {
                return Localization.GetText("t363");//自己紹介がない時
            }
        }
    }

    /// <summary>
    /// Reply shape shared by every friend endpoint used here. value_1 carries an endpoint-specific
    /// result: an approval or search status code, or a coin amount for greetings.
    /// </summary>
    [System.Serializable]
    public class FriendInfoJson : JsonBase
    {
        public List<TblUserProfileDto> friendList;
        public List<TblUserProfileDto> requestList;
        public List<TblUserProfileDto> unapprovedList;
        public List<TblUserProfileDto> visitorList;
        public List<TblUserProfileDto> visitorCatList;
        /// <summary>
        /// Used as the denominator of the friend count label, for example "12/30".
        /// </summary>
        public int max_friend;
        /// <summary>
        /// Passed with visitorCatList to houseManager.CreateVisitorCat.
        /// </summary>
        public int visitor_disp;

        public int value_1;
    }

    /// <summary>
    /// The visited user's house, kept in the static houseJson across the scene change into the
    /// House scene.
    /// </summary>
    public class HouseJson : JsonBase
    {
        public string name;
        public string comment;
        public List<UserBuildingData> toyList;
        public List<UserBuildingData> furnitureList;
        public List<UserBuildingData> interiorList;

        public List<UserCatData> catList;
        public List<UserDressData> dressList;

        /// <summary>
        /// In InitializeVisit, a negative value hides the greeting button and a positive value also
        /// shows the reward marker.
        /// </summary>
        public int greeting;
        /// <summary>
        /// In InitializeVisit, 2, 3 and 4 pick the request button's state; 1 or less hides the
        /// button.
        /// </summary>
        public int status;

        public string GetComment()
        {
            if (!string.IsNullOrEmpty(comment) && MstData.CheckEmptyString(comment))
            {
                return comment;
            }
            else
            {
                return Localization.GetText("t363");//自己紹介がない時
            }
        }

        /// <summary>
        /// Returns the first dress entry matching both catNo and catIdentity whose useFlag is not
        /// -2, or null when none matches.
        /// </summary>
        public UserDressData GetDressDataFromCatData(int catNo, int catIdentity)
        {
            for (int i = 0, length = dressList.Count; i < length; i++)
            {
                if (dressList[i].catNo == catNo && dressList[i].catIdentity == catIdentity && dressList[i].useFlag != -2)
                {
                    return dressList[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Where ReturnHome takes the player after a visit.
    /// </summary>
    public enum VisitPlace
    {
        House,
        Studio,
        Contest,
        Event,
    }

    /// <summary>
    /// Last friend list reply, replaced only by non-null replies. It is static so VisitNextFriend
    /// can still step through friends after the House scene reloads.
    /// </summary>
    private static FriendInfoJson friendInfoJson = null;
    /// <summary>
    /// True when the active scene is "House". It picks the visit place in ClickNodeVisit and allows
    /// visitor cats in InitializeVisitor.
    /// </summary>
    private bool isHouse = true;
    /// <summary>
    /// Per-instance guard against overlapping requests. It is set before each request and cleared
    /// in that request's callbacks.
    /// </summary>
    private bool isConnecting;
    /// <summary>
    /// Position in friendList of the friend being visited. It is static so VisitNextFriend keeps
    /// its place across scene reloads.
    /// </summary>
    private static int  friendIndex;

    #region フレンド一覧
    [SerializeField]
    Window friendListWindow;

    [SerializeField]
    FriendListNode friendListNodeBase;

    [SerializeField]
    Text unapproveNoticeText;

    [SerializeField]
    Text[] friendNumTexts;

    /// <summary>
    /// Node pool: nodes are reused in order, and extra nodes are hidden rather than destroyed.
    /// </summary>
    List<FriendListNode> friendListNodeList = new List<FriendListNode>();
    #endregion

    #region 申請・承認処理
    [SerializeField]
    Window applovalWindow;

    [SerializeField]
    FriendListNode applovalFriendNodeBase;

    [SerializeField]
    GameObject[] requestObjects;

    [SerializeField]
    GameObject[] unapprovedObjects;

    [SerializeField]
    GameObject[] visitorObjects;

    /// <summary>
    /// One pool shared by the sent-request, incoming-request and visitor lists, which all use
    /// applovalWindow.
    /// </summary>
    List<FriendListNode> applovalFriendNodeList = new List<FriendListNode>();
    #endregion

    #region プロフィール
    [SerializeField]
    Window profileWindow;

    [SerializeField]
    Image catImage;

    [SerializeField]
    Text nameText;

    [SerializeField]
    Text commentText;

    [SerializeField]
    Text levelText;

    [SerializeField]
    Image badgeImage;

    [SerializeField]
    GameObject catScaleObject;

    [SerializeField]
    Image dressImage;

    /// <summary>
    /// Last profile opened by OpenProfile. ReleaseFriendOperation and ClickBadgeList act on it.
    /// </summary>
    TblUserProfileDto profile;
    #endregion

    #region バッジ一覧
    [SerializeField]
    BadgeChangeWindow badgeChangeWindow;
    #endregion

    #region 検索
    [SerializeField]
    Window searchWindow;

    [SerializeField]
    Text searchInformation;

    [SerializeField]
    InputField searchInputField;
    /// <summary>
    /// Set by UpdateSearchInputField; ClickSearch does nothing while it is false.
    /// </summary>
    bool isCanSearch;
    #endregion

    #region 検索結果
    [SerializeField]
    Window searchResultWindow;

    [SerializeField]
    FriendListNode searchResultFriend;
    #endregion

    #region おすすめ
    /// <summary>
    /// These two fields record whether a pending SendRequest came from the recommendation list, and
    /// for whom, so SuccessSendRequest can drop that entry.
    /// </summary>
    bool isRecommend;
    int recommendId;

    [SerializeField]
    Window recoomendWindow;

    [SerializeField]
    FriendListNode recommendFriendNodeBase;

    /// <summary>
    /// Last recommendation reply. It is edited locally after a request is sent, so the list shrinks
    /// without asking the server again.
    /// </summary>
    FriendInfoJson recommendJson;

    List<FriendListNode> recommendFriendNodeList = new List<FriendListNode>();
    #endregion

    #region CM操作のConfirm
    [SerializeField]
    Window operationConfirmWindow;

    [SerializeField]
    Text operationConfirmText;

    [SerializeField]
    Button operationConfirmButton;
    #endregion

    #region CM通知
    [SerializeField]
    Window informationWindow;

    [SerializeField]
    Text informationText;

    #endregion

    #region 訪問
    public static HouseJson houseJson;
    /// <summary>
    /// Id of the user being visited. It is used by the greeting and request calls and by the
    /// history entries.
    /// </summary>
    static int UserId;

    /// <summary>
    /// Set when a house fetch succeeds and cleared by ReturnHome. Start reads it to choose between
    /// visit mode and the normal friend fetch.
    /// </summary>
    public static bool IsVisit ;
    public static VisitPlace visitPlace;

    /// <summary>
    /// Separate guard for the static Visit path, which cannot use the instance field isConnecting.
    /// </summary>
    static bool isVisitConnect;

    [Header("訪問")]
    [SerializeField]
    Window visitUI;

    [SerializeField]
    Text visitNameText;

    [SerializeField]
    Window visitCommentWindow;
    [SerializeField]
    Text visitCommentText;

    [SerializeField]
    GameObject greetingButtonObject;
    [SerializeField]
    GameObject greetingRewardObject;

    [SerializeField]
    Window greetingWindow;
    [SerializeField]
    Text greetingText;

    [SerializeField]
    Button requestButton;
    [SerializeField]
    Text requestText;
    #endregion

    #region 来客ねこ
    [Header("来客ねこ")]
    [SerializeField]
    HouseManager houseManager;

    [SerializeField]
    Window visitorWindow;
    [SerializeField]
    FriendListNode visitorFriend;
    #endregion

    /// <summary>
    /// In visit mode, Start builds the visit UI from houseJson. Otherwise it fetches the friend
    /// list quietly: on failure it only clears the guard and shows no error window.
    /// </summary>
    void Start()
    {
        isHouse = SceneManager.GetActiveScene().name == "House";
        if (IsVisit)
        {
            InitializeVisit();
        }
        else
        {
            isConnecting = true;

            new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("GetFriendList"), SuccessStartGetFriendList, () =>
            {
                isConnecting = false;
            }, "generate_id", MainManager.User.GenerateId);
        }
    }

    /// <summary>
    /// Updates the unapproved-request notice and spawns visitor cats. The reply is not stored in
    /// friendInfoJson, so the list windows still need OpenFriendList.
    /// </summary>
    void SuccessStartGetFriendList(FriendInfoJson json)
    {
        isConnecting = false;

        if (json == null || json.unapprovedList == null)
        {
            UINotice.SetNotice(UINoticeType.UnapprovedFriend, 0);
        }
        else
        {
            UINotice.SetNotice(UINoticeType.UnapprovedFriend, json.unapprovedList.Count > 0);
        }

        InitializeVisitor(json);
    }

    #region フレンド一覧
    /// <summary>
    /// Unlike Start, a failure here opens the error window.
    /// </summary>
    public void OpenFriendList()
    {
        if (isConnecting)
        {
            return;
        }
        isConnecting = true;

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("GetFriendList"), SuccessGetFriendList, () =>
        {
            isConnecting = false;
            LoadingWindow.OpenError();
        }, "generate_id", MainManager.User.GenerateId);
    }

    /// <summary>
    /// Also serves as the refresh step after cancel, reject, approve, release and request replies,
    /// and it clears isConnecting for them. A null reply keeps the previous friendInfoJson.
    /// </summary>
    void SuccessGetFriendList(FriendInfoJson json)
    {
        isConnecting = false;
        if (json != null)
        {
            friendInfoJson = json;
        }

        int index = 0;
        // The template is active only while the rows are filled, and it is hidden again after the
        // loop, so it never appears as an extra row.
        friendListNodeBase.gameObject.SetActive(true);
        if (friendInfoJson != null && friendInfoJson.friendList != null && friendInfoJson.friendList.Count > 0)
        {
            for (int i = 0, length = friendInfoJson.friendList.Count; i < length; i++)
            {
                // The pool grows only when there are more entries than nodes: with 5 nodes and 7
                // friends, 2 clones are added under the template's parent.
                if (friendListNodeList.Count <= i)
                {
                    var newNode = Instantiate<FriendListNode>(friendListNodeBase);
                    newNode.transform.SetParent(friendListNodeBase.transform.parent, false);
                    friendListNodeList.Add(newNode);
                }
                friendListNodeList[i].InitializeFriend(friendInfoJson.friendList[i], JsonBase.CurrentDatetime, false);
                friendListNodeList[i].gameObject.SetActive(true);
                index++;
            }
        }
        friendListNodeBase.gameObject.SetActive(false);
        // Hides nodes left over from a longer earlier list: with 7 nodes and 4 friends, nodes 4 to
        // 6 are hidden.
        for (int i = index, length = friendListNodeList.Count; i < length; i++)
        {
            friendListNodeList[i].gameObject.SetActive(false);
        }

        // The count text's parent is the badge, shown only while incoming requests are waiting.
        unapproveNoticeText.transform.parent.gameObject.SetActive(friendInfoJson != null && friendInfoJson.unapprovedList != null && friendInfoJson.unapprovedList.Count > 0);
        if (unapproveNoticeText.transform.parent.gameObject.activeSelf)
        {
            unapproveNoticeText.text = friendInfoJson.unapprovedList.Count.ToString();
        }
        UINotice.SetNotice(UINoticeType.UnapprovedFriend, friendInfoJson.unapprovedList.Count > 0);

        // Shows the count as "current/max" on every linked label.
        var friendNumText = friendInfoJson.friendList.Count.ToString() + "/" + friendInfoJson.max_friend.ToString();
        for (int i = 0, length = friendNumTexts.Length; i < length; i++)
        {
            friendNumTexts[i].text = friendNumText;
        }
        friendListWindow.openFlag = true;
    }
    #endregion

    #region 申請・承認処理
    /// <summary>
    /// When isRequest is true, shows requests the player sent (requestList, which can be
    /// cancelled); when false, shows incoming requests (unapprovedList, which can be approved or
    /// rejected). It reads the cached friendInfoJson, so a friend list reply must already be
    /// stored.
    /// </summary>
    public void OpenApploval(bool isRequest)
    {
        int index = 0;
        applovalFriendNodeBase.gameObject.SetActive(true);
        List<TblUserProfileDto> list = isRequest ? friendInfoJson.requestList : friendInfoJson.unapprovedList;
        for (int i = 0, length = list.Count; i < length; i++)
        {
            if (applovalFriendNodeList.Count <= i)
            {
                var newNode = Instantiate<FriendListNode>(applovalFriendNodeBase);
                newNode.transform.SetParent(applovalFriendNodeBase.transform.parent, false);
                applovalFriendNodeList.Add(newNode);
            }
            applovalFriendNodeList[i].InitializeApproval(list[i], isRequest);
            applovalFriendNodeList[i].gameObject.SetActive(true);
            index++;
        }
        applovalFriendNodeBase.gameObject.SetActive(false);
        for (int i = index, length = applovalFriendNodeList.Count; i < length; i++)
        {
            applovalFriendNodeList[i].gameObject.SetActive(false);
        }

        applovalWindow.openFlag = true;

        // Switches the window's button groups to match the list shown.
        Utility.SetActive(requestObjects, isRequest);
        Utility.SetActive(unapprovedObjects, !isRequest);
        Utility.SetActive(visitorObjects, false);
    }

    /// <summary>
    /// Reuses the approval pool and window for the visitor list and shows only the visitor button
    /// group.
    /// </summary>
    public void OpenVisitor()
    {
        int index = 0;
        applovalFriendNodeBase.gameObject.SetActive(true);
        List<TblUserProfileDto> list = friendInfoJson.visitorList;
        for (int i = 0, length = list.Count; i < length; i++)
        {
            if (applovalFriendNodeList.Count <= i)
            {
                var newNode = Instantiate<FriendListNode>(applovalFriendNodeBase);
                newNode.transform.SetParent(applovalFriendNodeBase.transform.parent, false);
                applovalFriendNodeList.Add(newNode);
            }
            applovalFriendNodeList[i].InitializeVisitor(list[i]);
            applovalFriendNodeList[i].gameObject.SetActive(true);
            index++;
        }
        applovalFriendNodeBase.gameObject.SetActive(false);
        for (int i = index, length = applovalFriendNodeList.Count; i < length; i++)
        {
            applovalFriendNodeList[i].gameObject.SetActive(false);
        }

        applovalWindow.openFlag = true;

        Utility.SetActive(requestObjects, false);
        Utility.SetActive(unapprovedObjects, false);
        Utility.SetActive(visitorObjects, true);
    }

    /// <summary>
    /// Asks for confirmation first. BulkCancelOperation checks again because state can change while
    /// the dialog is open.
    /// </summary>
    public void ClickBulkCancel()
    {
        if (isConnecting || friendInfoJson.requestList.Count == 0)
        {
            return;
        }
        OpenOperationConfrim(BulkCancelOperation, "t210");
    }

    public void BulkCancelOperation()
    {
        if (isConnecting || friendInfoJson.requestList.Count == 0)
        {
            return;
        }

        // Joins every requested user's id with commas, for example "12,34", so one call cancels
        // them all.
        string userIdString = ConvertToString(friendInfoJson.requestList);

        if (!string.IsNullOrEmpty(userIdString))
        {
            CancelOperation(userIdString);
        }
    }

    public void ClickCancel(TblUserProfileDto profile)
    {
        if (isConnecting)
        {
            return;
        }

        CancelOperation(profile.user_id.ToString());
    }

    /// <summary>
    /// user_id is either a single id or a comma-joined list; the same endpoint serves both.
    /// </summary>
    void CancelOperation(string user_id)
    {
        if (isConnecting)
        {
            return;
        }
        isConnecting = true;

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ProcessCancel"), SuccessProcessCancel, () =>
        {
            isConnecting = false;
        }, "generate_id", MainManager.User.GenerateId, "user_id", user_id);
    }

    /// <summary>
    /// The order matters: show the message, close the confirm dialog, refresh the cached lists,
    /// then rebuild the sent-request view from the new data.
    /// </summary>
    void SuccessProcessCancel(FriendInfoJson json)
    {
        OpenInformationWindow("t212");
        operationConfirmWindow.openFlag = false;
        SuccessGetFriendList(json);
        OpenApploval(true);
    }

    /// <summary>
    /// Same flow as bulk cancel, applied to incoming requests and the reject endpoint.
    /// </summary>
    public void ClickBulkRejection()
    {
        if (isConnecting || friendInfoJson.unapprovedList.Count == 0)
        {
            return;
        }
        OpenOperationConfrim(BulkRejectionOperation, "t208");
    }

    public void BulkRejectionOperation()
    {
        if (isConnecting || friendInfoJson.unapprovedList.Count == 0)
        {
            return;
        }
        string userIdString = ConvertToString(friendInfoJson.unapprovedList);
        if (!string.IsNullOrEmpty(userIdString))
        {
            RejectionOperation(userIdString);
        }
    }

    public void ClickRejection(TblUserProfileDto profile)
    {
        if (isConnecting)
        {
            return;
        }

        RejectionOperation(profile.user_id.ToString());
    }

    /// <summary>
    /// Like CancelOperation, it accepts one id or a comma-joined list.
    /// </summary>
    void RejectionOperation(string user_id)
    {
        if (isConnecting)
        {
            return;
        }
        isConnecting = true;

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ProcessRejection"), SuccessProcessRejection, () =>
        {
            isConnecting = false;
        }, "generate_id", MainManager.User.GenerateId, "user_id", user_id);
    }

    /// <summary>
    /// Refreshes the lists and rebuilds the incoming-request view so the rejected users disappear.
    /// </summary>
    void SuccessProcessRejection(FriendInfoJson json)
    {
        OpenInformationWindow("t213");
        operationConfirmWindow.openFlag = false;
        SuccessGetFriendList(json);
        OpenApploval(false);
    }

    /// <summary>
    /// Sends the approval for a single incoming request.
    /// </summary>
    public void ClickApproval(TblUserProfileDto profile)
    {
        if (isConnecting)
        {
            return;
        }

        isConnecting = true;

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ProcessApproval"), SuccessProcessApproval, () =>
        {
            isConnecting = false;
        }, "generate_id", MainManager.User.GenerateId, "user_id", profile.user_id);
    }

    /// <summary>
    /// Only code 3 and success refresh and rebuild the list. Codes 1 and 2 show their warning and
    /// leave the current list as it is.
    /// </summary>
    void SuccessProcessApproval(FriendInfoJson json)
    {
        isConnecting = false;
        if (json.value_1 == 1)
        {
            //フレンド上限超えの警告
            OpenInformationWindow("t214");
        }
        else if (json.value_1 == 2)
        {
            //相手が既に他でフレンドになったので取り消して警告
            OpenInformationWindow("t192");
        }
        else if (json.value_1 == 3)
        {
            //フレンド解除された旨を警告
            OpenInformationWindow("t215");
            SuccessGetFriendList(json);
            OpenApploval(false);
        }
        else
        {
            OpenInformationWindow("t216");
            SuccessGetFriendList(json);
            OpenApploval(false);
        }
    }

    /// <summary>
    /// For ids 5, 8 and 13 it returns "5,8,13". An empty list gives an empty string, which callers
    /// treat as nothing to send.
    /// </summary>
    string ConvertToString(List<TblUserProfileDto> list)
    {
        string userIdString = string.Empty;
        for (int i = 0, length = list.Count; i < length; i++)
        {
            if (i > 0)
            {
                userIdString += ",";
            }
            userIdString += list[i].user_id.ToString();
        }
        return userIdString;
    }
    #endregion

    #region プロフィール
    /// <summary>
    /// Stores the profile for later release and badge actions. A cat_size of 0 shows the cat at
    /// full scale; any other value shows it at 0.75.
    /// </summary>
    public void OpenProfile(TblUserProfileDto profile)
    {
        this.profile = profile;

        catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(profile.cat_no);
        catScaleObject.transform.SetLocalScale(profile.cat_size == 0 ? 1.0f : 0.75f);

        nameText.text = profile.GetName();

        var catLevelData = MstData.GetMstCatLevelFromExp(profile.cat_exp);
        levelText.text = "Lv." + catLevelData.level.ToString();

        badgeImage.gameObject.SetActive(profile.badge_select != 0);
        if (badgeImage.gameObject.activeSelf)
        {
            // A negative badge_select selects the alternate form of badge Abs(badge_select).
            badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon(Mathf.Abs(profile.badge_select), profile.badge_select < 0);
        }
        commentText.text = profile.GetComment();
        DressUpWindow.SetDressIcon(profile.cat_dress, dressImage);

        profileWindow.openFlag = true;
    }

    /// <summary>
    /// Acts on this.profile, so OpenProfile must have run first.
    /// </summary>
    void ReleaseFriendOperation()
    {
        if (isConnecting)
        {
            return;
        }
        isConnecting = true;

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ReleaseFriend"), SuccessReleaseFriend, () =>
        {
            isConnecting = false;
        }, "generate_id", MainManager.User.GenerateId, "user_id", profile.user_id);
    }

    /// <summary>
    /// Closes the confirm dialog and the profile, because that friend is no longer in the list.
    /// </summary>
    void SuccessReleaseFriend(FriendInfoJson json)
    {
        isConnecting = false;
        SuccessGetFriendList(json);
        operationConfirmWindow.openFlag = false;
        profileWindow.openFlag = false;

        OpenInformationWindow("t217");
    }

    public void ClickReleaseFriend()
    {
        OpenOperationConfrim(ReleaseFriendOperation, "t203");
    }

    public void ClickBadgeList()
    {
        badgeChangeWindow.Open(profile);
    }
    #endregion

    #region 検索
    public void OpenSearch()
    {
        searchInformation.text = string.Empty;
        searchInputField.text = string.Empty;
        UpdateSearchInputField();
        searchWindow.openFlag = true;
    }

    /// <summary>
    /// Called on each edit. Search is allowed only for exactly 8 characters that pass
    /// CheckEmptyString, so 7 characters disable it. Any earlier message is cleared.
    /// </summary>
    public void UpdateSearchInputField()
    {
        isCanSearch = searchInputField.text.Length == 8 && MstData.CheckEmptyString(searchInputField.text);
        searchInformation.text = string.Empty;
    }

    /// <summary>
    /// Shows a waiting message during the request and "Failed..." if it fails. The typed code is
    /// sent as search_code.
    /// </summary>
    public void ClickSearch()
    {
        if (isConnecting || !isCanSearch)
        {
            return;
        }
        isConnecting = true;
        searchInformation.text = Localization.GetText("t220");

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("SearchFriend"), SuccessSearchFriend, () =>
        {
            searchInformation.text = "Failed...";
            isConnecting = false;
        }, "generate_id", MainManager.User.GenerateId, "search_code", searchInputField.text);
    }

    /// <summary>
    /// value_1 from 1 to 4 shows a status message. Any other value treats friendList[0] as the
    /// single search result.
    /// </summary>
    void SuccessSearchFriend(FriendInfoJson json)
    {
        isConnecting = false;
        searchInformation.text = string.Empty;
        if (json.value_1 == 1)
        {
            searchInformation.text = Localization.GetText("t189");
        }
        else if (json.value_1 == 2)
        {
            searchInformation.text = Localization.GetText("t219");
        }
        else if (json.value_1 == 3)
        {
            searchInformation.text = Localization.GetText("t218");
        }
        else if (json.value_1 == 4)
        {
            searchInformation.text = Localization.GetText("t201");
        }
        else
        {
            searchResultFriend.InitializeFriend(json.friendList[0], JsonBase.CurrentDatetime, false);
            searchResultWindow.openFlag = true;
        }
    }

    /// <summary>
    /// Shared by search result and recommendation nodes; isRecommend says which one, so the success
    /// handler knows whether to update the recommendation list.
    /// </summary>
    public void ClickRequest(TblUserProfileDto profile, bool isRecommend)
    {
        if (isConnecting)
        {
            return;
        }
        this.isRecommend = isRecommend;
        if (isRecommend)
        {
            recommendId = profile.user_id;
        }

        isConnecting = true;

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("SendRequest"), SuccessSendRequest, () =>
        {
            isConnecting = false;

        }, "generate_id", MainManager.User.GenerateId, "user_id", profile.user_id);
    }

    /// <summary>
    /// Refreshes lists, closes the search result and confirms the request. For a recommendation, it
    /// removes the first matching user from the cached recommendJson and re-renders without another
    /// server call.
    /// </summary>
    void SuccessSendRequest(FriendInfoJson json)
    {
        isConnecting = false;
        SuccessGetFriendList(json);
        searchResultWindow.openFlag = false;
        OpenInformationWindow("t191");
        if (isRecommend)
        {
            for (int i = recommendJson.friendList.Count - 1; i >= 0; i--)
            {
                if (recommendJson.friendList[i].user_id == recommendId)
                {
                    recommendJson.friendList.RemoveAt(i);
                    break;
                }
            }
            SuccessGetRecommend(recommendJson);
        }
    }
    #endregion

    #region おすすめ
    public void ClickGetRecommend()
    {
        if (isConnecting)
        {
            return;
        }
        isConnecting = true;

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("GetRecommend"), SuccessGetRecommend, () =>
        {
            isConnecting = false;
        }, "generate_id", MainManager.User.GenerateId);
    }

    /// <summary>
    /// Also called locally with the edited recommendJson after a request. The same pooling as the
    /// friend list applies.
    /// </summary>
    void SuccessGetRecommend(FriendInfoJson json)
    {
        isConnecting = false;
        recommendJson = json;

        recommendFriendNodeBase.gameObject.SetActive(true);
        for (int i = 0, length = recommendJson.friendList.Count; i < length; i++)
        {
            if (recommendFriendNodeList.Count <= i)
            {
                var newNode = Instantiate<FriendListNode>(recommendFriendNodeBase);
                newNode.transform.SetParent(recommendFriendNodeBase.transform.parent, false);
                recommendFriendNodeList.Add(newNode);
            }
            recommendFriendNodeList[i].InitializeFriend(recommendJson.friendList[i], JsonBase.CurrentDatetime, true);
            recommendFriendNodeList[i].gameObject.SetActive(true);
        }
        recommendFriendNodeBase.gameObject.SetActive(false);
        // Hides the pool nodes past the current recommendation count.
        for (int i = recommendJson.friendList.Count, length = recommendFriendNodeList.Count; i < length; i++)
        {
            recommendFriendNodeList[i].gameObject.SetActive(false);
        }

        recoomendWindow.openFlag = true;
    }
    #endregion

    #region CM操作のConfirm
    /// <summary>
    /// Listeners are cleared before adding, so a click runs only the latest action. Otherwise
    /// actions from earlier confirm dialogs would fire too.
    /// </summary>
    void OpenOperationConfrim(System.Action confirmAction, string key)
    {
        operationConfirmText.text = Localization.GetText(key);
        operationConfirmButton.onClick.RemoveAllListeners();
        operationConfirmButton.onClick.AddListener(() =>
        {
            confirmAction();
        });
        operationConfirmWindow.openFlag = true;
    }
    #endregion

    #region CM通知
    /// <summary>
    /// Shows a localized message in the shared information window.
    /// </summary>
    void OpenInformationWindow(string key)
    {
        informationText.text = Localization.GetText(key);
        informationWindow.openFlag = true;
    }
    #endregion

    #region 訪問
    /// <summary>
    /// Records the friend's position so VisitNextFriend continues from there; if the id is not
    /// found, friendIndex keeps its old value. The House scene visits as House; any other scene
    /// visits as Studio.
    /// </summary>
    public void ClickNodeVisit(int userId)
    {
        if (friendInfoJson != null && friendInfoJson.friendList != null)
        {
            for (int i = 0, length = friendInfoJson.friendList.Count; i < length; i++)
            {
                if (friendInfoJson.friendList[i].user_id == userId)
                {
                    friendIndex = i;
                    break;
                }
            }
        }
        Visit(userId, isHouse ? VisitPlace.House: VisitPlace.Studio);
    }

    /// <summary>
    /// Static so other scenes can start a visit. The id and place are stored before the request
    /// because the static callback and later visit code read them.
    /// </summary>
    public static void Visit(int userId, VisitPlace _visitPlace)
    {
        if (isVisitConnect)
        {
            return;
        }

        isVisitConnect = true;
        UserId = userId;
        visitPlace = _visitPlace;

        new JsonController<HouseJson>(JALNEDOR.Url.Friend("GetHouseData"), SuccessGetHouseData, () =>
        {
            isVisitConnect = false;
        }, "generate_id", MainManager.User.GenerateId, "user_id", userId);
    }

    /// <summary>
    /// A null reply only clears the guard. Otherwise it marks visit mode, keeps the house data,
    /// logs a history entry with the visited id, and reloads the House scene, whose Start builds
    /// the visit UI.
    /// </summary>
    static void SuccessGetHouseData(HouseJson json)
    {
        isVisitConnect = false;
        if (json == null)
        {
            return;
        }
        IsVisit = true;

        houseJson = json;

        BuyManager.SendHst(1002, UserId, 0, 0, 0, 0);
        SceneChange.FadeInOut("House", true);
    }

    /// <summary>
    /// Fills the visit UI from houseJson. greeting controls the greeting button and reward marker;
    /// status controls the request button.
    /// </summary>
    void InitializeVisit()
    {
        visitNameText.text = houseJson.name;
        visitCommentText.text = houseJson.GetComment();

        visitUI.openFlag = true;
        visitCommentWindow.Open(Window.AnimType.None);

        greetingButtonObject.SetActive(houseJson.greeting >= 0);
        greetingRewardObject.SetActive(houseJson.greeting > 0);

        requestButton.gameObject.SetActive(houseJson.status > 1);
        if (requestButton.gameObject.activeSelf)
        {
            switch (houseJson.status)
            {
                case 2:
                    //リクエスト中
                    requestButton.interactable = false;
                    requestText.text = Localization.GetText("t201");
                    break;
                case 3:
                    //承認依頼が来ている
                    requestButton.interactable = true;
                    requestText.text = Localization.GetText("t195");
                    break;
                case 4:
                    //申請可能
                    requestButton.interactable = true;
                    requestText.text = Localization.GetText("t190");
                    break;
            }
        }
    }

    /// <summary>
    /// Wraps to the first friend: with 3 friends and index 2, the next index is 0. It keeps
    /// visitPlace so ReturnHome still goes back to where the visit began.
    /// </summary>
    public void VisitNextFriend()
    {
        friendIndex++;
        if (friendInfoJson.friendList.Count <= friendIndex)
        {
            friendIndex = 0;
        }

        Visit(friendInfoJson.friendList[friendIndex].user_id, visitPlace);
    }

    /// <summary>
    /// IsVisit is cleared before the scene load so Start in the loaded scene takes the normal path.
    /// </summary>
    public void ReturnHome()
    {
        IsVisit = false;
        switch (visitPlace)
        {
            case VisitPlace.House:
                SceneChange.FadeInOut("House", true);
                break;
            case VisitPlace.Studio:
                SceneChange.FadeInOut("Studio", true);
                break;
            case VisitPlace.Contest:
                SceneChange.FadeInOut("ContestSelect", true);
                break;
            case VisitPlace.Event:
                SceneChange.FadeInOut("EventSelect", true);
                break;
        }
    }

    /// <summary>
    /// Greets the visited user (UserId) behind a loading overlay.
    /// </summary>
    public void ClickGreeting()
    {
        if (isConnecting)
        {
            return;
        }
        isConnecting = true;
        LoadingWindow.OpenLoad();

        new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("SetGreeting"), SuccessSetGreeting, () =>
        {
            LoadingWindow.CloseLoad();
            LoadingWindow.OpenError();
            isConnecting = false;
        }, "generate_id", MainManager.User.GenerateId, "user_id", UserId);
    }

    /// <summary>
    /// Hides the button after the greeting. A positive value_1 is coins: for 50, the message gains
    /// a coin line with 50 and SaveData gets 50 more coins. A history entry is then logged.
    /// </summary>
    void SuccessSetGreeting(FriendInfoJson json)
    {
        LoadingWindow.CloseLoad();
        isConnecting = false;

        greetingButtonObject.SetActive(false);
        greetingText.text = Localization.GetText("t230");

        if (json.value_1 > 0)
        {
            greetingText.text += "\n" + Localization.GetText("t556") + json.value_1.ToString() + Localization.GetText("t557");
            SaveData.Instance.coin += json.value_1;
        }
        greetingWindow.openFlag = true;

        BuyManager.SendHst(1006, UserId, 0, 0, 0, 0);
    }

    /// <summary>
    /// Status 3 approves the visited user's incoming request; status 4 sends a new request. Both
    /// calls run behind the loading overlay.
    /// </summary>
    public void ClickRequest()
    {
        LoadingWindow.OpenLoad();
        switch (houseJson.status)
        {
            case 3:
                //承認依頼が来ている
                new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("ProcessApproval"), (FriendInfoJson r) =>
                {
                    LoadingWindow.CloseLoad();
                    //承認
                    if (r.value_1 == 1)
                    {
                        //フレンド上限超えの警告
                        OpenInformationWindow("t214");
                    }
                    else if (r.value_1 == 2)
                    {
                        //相手が既に他でフレンドになったので取り消して警告
                        OpenInformationWindow("t192");
                    }
                    else if (r.value_1 == 3)
                    {
                        //フレンド解除された旨を警告
                        OpenInformationWindow("t215");
                    }
                    else
                    {
                        OpenInformationWindow("t216");
                        // Only a successful approval hides the button, since the two users are now
                        // friends.
                        requestButton.gameObject.SetActive(false);
                    }
                }, () =>
                {
                    LoadingWindow.CloseLoad();
                    LoadingWindow.OpenError();
                }, "generate_id", MainManager.User.GenerateId, "user_id", UserId);
                break;
            case 4:
                //申請
                new JsonController<FriendInfoJson>(JALNEDOR.Url.Friend("SendRequest"), (FriendInfoJson r) =>
                {
                    LoadingWindow.CloseLoad();
                    OpenInformationWindow("t191");
                    // After sending, the button shows the same disabled state as status 2.
                    requestButton.interactable = false;
                    requestText.text = Localization.GetText("t201");
                }, () =>
                {
                    LoadingWindow.CloseLoad();
                    LoadingWindow.OpenError();
                }, "generate_id", MainManager.User.GenerateId, "user_id", UserId);
                break;
        }
    }
    #endregion

    #region 来客ねこ
    /// <summary>
    /// Spawns visitor cats only in the House scene and only when the reply lists at least one.
    /// </summary>
    public void InitializeVisitor(FriendInfoJson json)
    {
        if (json == null || !isHouse || json.visitorCatList == null || json.visitorCatList.Count == 0)
        {
            return;
        }
        houseManager.CreateVisitorCat(json.visitorCatList, json.visitor_disp);
    }

    /// <summary>
    /// Fills the single visitor node using the local clock, not JsonBase.CurrentDatetime as the
    /// list nodes do.
    /// </summary>
    public void OpenVisitor(TblUserProfileDto userProfile)
    {
        visitorFriend.InitializeFriend(userProfile, System.DateTime.Now, false);
        visitorWindow.openFlag = true;
    }
    #endregion
}
