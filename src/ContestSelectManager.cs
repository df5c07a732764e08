/*
 * Runs the contest stage-select screen. Start builds one indicator per contest level and a pooled,
 * vertically stacked list of stage nodes for the chosen level, then may scroll to the stage named
 * by the static StageId and open its theme. Opening a theme needs at least one heart. The player
 * then fetches attendants from the server and picks one or none. ExecuteStart reports the choice,
 * and SuccessSelectAttendant copies the contest, profile and friend flag into ContestStageManager
 * statics, changes scene and spends a heart. Update refreshes the video countdown, and a watched
 * video grants a heart.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Json;

public class ContestSelectManager : MonoBehaviour {

	[SerializeField]
	private ContestTutorial contestTutorial;
	[SerializeField]
	private GameObject[] hideObjects;

	[SerializeField]
	private Image levelImageBase;
	/// <summary>
	/// One clone of levelImageBase per entry of levelList, in the same order, so selectLevelIndex
	/// indexes both.
	/// </summary>
	private Image[] levelImages;
	[SerializeField]
	private Color onLevelColor = Color.white;
	[SerializeField]
	private Color offLevelColor = Color.white;

	private List<int> levelList;

	[SerializeField]
	private ContestSelectStageNode stageNodeBase;
	/// <summary>
	/// An index into levelList, not a level value.
	/// </summary>
	private int selectLevelIndex = 0;
	/// <summary>
	/// Vertical distance between consecutive stage nodes.
	/// </summary>
	private const float layoutSpan = 113;
	/// <summary>
	/// Pooled stage nodes reused across level changes. Surplus nodes are hidden, not destroyed.
	/// </summary>
	private List<ContestSelectStageNode> stageNodeList = new List<ContestSelectStageNode>();

	[SerializeField]
	private Text levelText;

	[SerializeField]
	private RectTransform scrollContent;
	private const float scrollDiff = 230;

	[SerializeField]
	private Window lockWindow;
	[SerializeField]
	private Text lockText;

	[SerializeField]
	private Window themeWindow;
	[SerializeField]
	private Window notEnoughWindow;
	[SerializeField]
	private Text stageIdText;
	[SerializeField]
	private Text stageNameText;
	[SerializeField]
	private Text[] stageElementTexts;
	[SerializeField]
	private Text stageCatText;
	[SerializeField]
	private Text stageBuildingText;
	private MstContest mstContest;

	[SerializeField]
	private Window friendWindow;
	[SerializeField]
	private ContestSelectFriendNode friendNode;
	/// <summary>
	/// Pooled friend rows. Only the first count entries filled by SuccessGetAttendant are active.
	/// </summary>
	private List<ContestSelectFriendNode> friendList = new List<ContestSelectFriendNode>();
	[SerializeField]
	private GameObject noFriendObject;
	private FriendWindow.TblUserProfileDto profile;	//使用ユーザー
	private bool isFriend;
	/// <summary>
	/// Blocks overlapping server requests. Both the success and error paths clear it.
	/// </summary>
	private bool isConnecting;
	[SerializeField]
	private Window confirmFriendWindow;

	/// <summary>
	/// Consumed once by InitializeScroll, which resets it to 0.
	/// </summary>
	public static int StageId = 0;

	[SerializeField]
	private Button videoButton;
	[SerializeField]
	private Text videoTimeText;
	[SerializeField]
	private Window videoStartWindow;
	[SerializeField]
	private Window videoResultWindow;

	/// <summary>
	/// Starts the specified.
	/// </summary>
	private void Start(){
		levelList = MstData.GetContestLevelList ();
		levelImages = new Image[levelList.Count];
		// Clones inherit the template's active state, so the template is turned on while cloning
		// and hidden again afterwards, leaving only the clones visible.
		levelImageBase.gameObject.SetActive (true);
		for (int k = 0; k < levelList.Count; k++) {
			levelImages [k] = Instantiate (levelImageBase);
			levelImages [k].transform.SetParent (levelImageBase.transform.parent, false);
		}
		levelImageBase.gameObject.SetActive (false);

		contestTutorial.Initialize ();
		CreateStageNode ();
		InitializeScroll ();

		friendWindow.openCompleteEvent.AddListener (delegate() {
			Utility.SetActive (hideObjects, false);
		});
	}

	/// <summary>
	/// Updates the specified.
	/// </summary>
	private void Update(){
		UpdateVideo ();
	}

	/// <summary>
	/// Creates the stage node.
	/// </summary>
	private void CreateStageNode(){
		levelText.text = Localization.GetText ("l" + levelList [selectLevelIndex]);
		for (int k = 0; k < levelImages.Length; k++) {
			levelImages [k].color = (selectLevelIndex == k ? onLevelColor : offLevelColor);
		}
		List<MstContest> stageList = MstData.GetMstContestFromLevel (levelList [selectLevelIndex]);
		// Sorts by ascending id so nodes are laid out top to bottom in id order.
		stageList.Sort(delegate(MstContest a, MstContest b) {
			if(a.id < b.id) {
				return -1;
			}else if (a.id > b.id) {
				return 1;
			}
			return 0;
		});
		// Starts one span above the template so the first node lands exactly on its y. With a
		// template at 0, nodes go to 0, -113, -226 and so on.
		float posY = stageNodeBase.transform.localPosition.y + layoutSpan;
		stageNodeBase.gameObject.SetActive (true);
		for (int k = 0; k < stageList.Count; k++) {
			// The pool only grows when a level has more stages than any earlier level.
			if (stageNodeList.Count <= k) {
				ContestSelectStageNode node = Instantiate (stageNodeBase);
				node.transform.SetParent (stageNodeBase.transform.parent, false);
				stageNodeList.Add (node);
			}
			stageNodeList[k].Initialize (stageList[k]);
			posY -= layoutSpan;
			stageNodeList [k].transform.SetLocalPositionY (posY);
			stageNodeList[k].gameObject.SetActive (true);
		}
		for (int k = stageList.Count; k < stageNodeList.Count; k++) {
			stageNodeList[k].gameObject.SetActive (false);
		}

		// Content height is the depth of the last node plus a 60 margin. For example, three nodes
		// from a template at y 0 end at -226, giving a height of 286.
		scrollContent.sizeDelta = new Vector2 (scrollContent.sizeDelta.x, Mathf.Abs (posY) + 60);
		stageNodeBase.gameObject.SetActive (false);
	}

	/// <summary>
	/// Clicks the change level.
	/// </summary>
	/// <param name="add">Add.</param>
	public void ClickChangeLevel(int add){
		// Wraps in both directions. With 4 levels, index 0 and add -1 give (0 - 1 + 4) % 4 = 3.
		selectLevelIndex = (selectLevelIndex + add + levelList.Count) % levelList.Count;
		CreateStageNode ();
	}

	/// <summary>
	/// スクロールを調整する
	/// </summary>
	private void InitializeScroll(){
		MstContest mstContest = MstData.GetMstContest (StageId);
		StageId = 0;

		if (mstContest == null) {
			return;
		}
		// Switches to the level that holds the stage. If no level matches, the index stays and the
		// current list is kept.
		if (levelList [selectLevelIndex] != mstContest.level) {
			for (int k = 0; k < levelList.Count; k++) {
				if (levelList [k] == mstContest.level) {
					selectLevelIndex = k;
					break;
				}
			}
			CreateStageNode ();
		}

		ContestSelectStageNode node = null;
		for (int k = 0; k < stageNodeList.Count; k++) {
			if(stageNodeList[k].mstContest == mstContest){
				node = stageNodeList [k];
				break;
			}
		}
		if (node == null) {
			return;
		}
		// Scrolls so the node sits scrollDiff below the top. A node at y -339 gives a content y of
		// 339 - 230 = 109.
		scrollContent.SetAnchoredPositionY (-node.rectTransform.anchoredPosition.y - scrollDiff); 
		// The theme opens automatically only for an unlocked stage while hearts remain, so
		// entering with zero hearts does not pop the not-enough window.
		if (!node.isLock && SaveData.Instance.heart > 0) {
			OpenTheme (node.mstContest);
		}
	}

	/// <summary>
	/// Opens the lock.
	/// </summary>
	/// <param name="text">Text.</param>
	public void OpenLock(string text){
		lockText.text = text;
		lockWindow.openFlag = true;
	}

	/// <summary>
	/// Opens the theme.
	/// </summary>
	/// <param name="mstContest">Mst contest.</param>
	public void OpenTheme(MstContest mstContest){

		// With no hearts, the not-enough window opens and mstContest keeps its previous value.
		if (SaveData.Instance.heart <= 0) {
			notEnoughWindow.openFlag = true;
			return;
		}

		this.mstContest = mstContest;

		string level = "l" + mstContest.level;
		stageIdText.text = Localization.GetText (level);
		// When Localization hands back the key unchanged, the key is treated as missing and
		// LocalizationSrv is asked instead.
		if (stageIdText.text == level) {
			stageIdText.text = LocalizationSrv.GetText (level);
		}
		stageNameText.text = mstContest.GetName() + " " + Localization.GetText ("t411") + mstContest.stageId;
		stageCatText.text = mstContest.cat.ToString();
		stageBuildingText.text = mstContest.building.ToString();
		stageElementTexts [0].text = "「" + Localization.GetText ("e" + mstContest.bonusElement1)  + "」";
		// The second bonus element label appears only when bonusElement2 is positive.
		stageElementTexts[1].gameObject.SetActive(mstContest.bonusElement2 > 0);
		if (stageElementTexts[1].gameObject.activeSelf) {
			stageElementTexts [1].text = "「" + Localization.GetText ("e" + mstContest.bonusElement2)  + "」";
		}

		ContestTutorial.SetData (ContestTutorial.Phase.ElementHelp);
		themeWindow.openFlag = true;
	}

	/// <summary>
	/// Opens the friend.
	/// </summary>
	public void OpenFriend(){
		// The tutorial skips the server and goes straight to a generated list.
		if (ContestTutorial.IsTutorial) {
			SuccessGetAttendant (null);
			return;
		}
		if (isConnecting) {
			return;
		}
		isConnecting = true;
		// A failed request falls through to SuccessGetAttendant with null, so the window still
		// opens, showing no attendants.
		new JsonController<FriendWindow.FriendInfoJson> (Url.Friend ("GetAttendant"), SuccessGetAttendant, delegate() {		
			//エラー表示
			SuccessGetAttendant (null);
		},
			"generate_id", MainManager.User.GenerateId
		);
	}

	/// <summary>
	/// Successes the get attendant.
	/// </summary>
	/// <param name="json">JSON.</param>
	private void SuccessGetAttendant(FriendWindow.FriendInfoJson json){
		isConnecting = false;

		// One count runs through both CreateFriendNode calls, so request rows follow friend rows
		// in the same pool.
		int count = 0;	//表示数

		friendNode.gameObject.SetActive (true);
		// The tutorial substitutes one generated request profile with cat 1 and exp 0, and sets
		// value_1 so it is displayed.
		if (ContestTutorial.IsTutorial) {
			json = new FriendWindow.FriendInfoJson ();
			json.requestList = new List<FriendWindow.TblUserProfileDto> ();
			FriendWindow.TblUserProfileDto profile = new FriendWindow.TblUserProfileDto ();
			profile.name = MainTutorialWindow.GetRandomName ();
			profile.cat_no = 1;
			profile.cat_exp = 0;
			json.requestList.Add (profile);
			json.value_1 = 1;	//使用可能
		}
		//フレンド表示
		if (json != null && json.value_1 == 1) {
			count = CreateFriendNode (json.friendList, true, count);
			count = CreateFriendNode (json.requestList, false, count);
		}

		friendNode.gameObject.SetActive (false);
		// Hides rows left over from a longer earlier list.
		for (int k = count; k < friendList.Count; k++) {
			friendList [k].gameObject.SetActive (false);
		}
		noFriendObject.SetActive (count == 0);	//フレンドなしオブジェクト

		ContestTutorial.SetData (ContestTutorial.Phase.SelectFriend);
		friendWindow.openFlag = true;
	}

	/// <summary>
	/// Creates the friend node.
	/// </summary>
	/// <returns>The friend node.</returns>
	/// /// <param name="list">List.</param>
	/// /// <param name="isFriend">If set to <c>true</c> is friend.</param>
	/// /// <param name="count">Count.</param>
	private int CreateFriendNode(List<FriendWindow.TblUserProfileDto> list, bool isFriend, int count){
		// A null list adds nothing and returns count unchanged.
		if (list == null) {
			return count;
		}
		for (int k = 0; k < list.Count; k++) {
			//猫の確認をする
			if (MstData.GetMstCat (list [k].cat_no) == null) {
				continue;
			}

			// Grows the pool only when count reaches its size, so reopening the window reuses
			// earlier rows.
			if (friendList.Count <= count) {
				ContestSelectFriendNode node = Instantiate (friendNode);
				node.transform.SetParent (friendNode.transform.parent, false);
				friendList.Add (node);
			}
			friendList[count].Initialize (list[k], isFriend);
			friendList [count].gameObject.SetActive (true);
			count++;
		}
		return count;
	}

	/// <summary>
	/// Closes the friend window.
	/// </summary>
	public void CloseFriendWindow(){
		// Restores the objects hidden when the friend window finished opening.
		Utility.SetActive (hideObjects, true);
		friendWindow.openFlag = false;
	}

	/// <summary>
	/// Clicks the friend node.
	/// </summary>
	/// <param name="node">Node.</param>
	public void ClickFriendNode(ContestSelectFriendNode node){
		// Clicking the selected row clears the choice. Clicking another row deselects every row
		// before selecting it, so at most one stays selected.
		if (node.isSelect) {
			node.SetSelect (false);
			profile = null;
			isFriend = false;
		} else {
			bool isEnter = false;
			for (int k = 0; k < friendList.Count; k++) {
				friendList [k].SetSelect (false);
			}
			if (isEnter) {
				return;
			}
			node.SetSelect (true);
			profile = node.profile;
			isFriend = node.isFriend;

			ContestTutorial.SetData (ContestTutorial.Phase.GoContestStage);
		}
	}

	/// <summary>
	/// Clicks the s tart.
	/// </summary>
	public void ClickSTart(){
		// With no attendant chosen, the code asks for confirmation instead of starting.
		if (profile == null) {
			confirmFriendWindow.openFlag = true;
			return;
		}
		ExecuteStart ();
	}

	/// <summary>
	/// Executes the start.
	/// </summary>
	public void ExecuteStart(){
		// Without a user id there is nothing to send, so the success path runs directly, including
		// with a null profile.
		if (profile == null || profile.user_id == 0) {
			SuccessSelectAttendant (null);
			return;
		}
		if (isConnecting) {
			return;
		}
		isConnecting = true;
		// The error callback closes this loading window and clears isConnecting, so the player can
		// try again.
		LoadingWindow.OpenLoad ();
		new JsonController<JsonBase> (Url.Friend ("SelectAttendant"), SuccessSelectAttendant, delegate() {		
			//エラー表示
			LoadingWindow.CloseLoad ();
			LoadingWindow.OpenError ();
			isConnecting = false;
		},
			"generate_id", MainManager.User.GenerateId,
			"user_id", profile.user_id
		);
	}

	/// <summary>
	/// Successes the select attendant.
	/// </summary>
	/// <param name="json">JSON.</param>
	private void SuccessSelectAttendant(JsonBase json){
		isConnecting = false;
		LoadingWindow.CloseLoad ();
		// These statics must be set before the scene change, since they are how the chosen contest
		// and attendant reach ContestStageManager.
		ContestStageManager.mstContest = mstContest;
		ContestStageManager.profile = profile;
		ContestStageManager.isFriend = isFriend;

		if (profile != null) {
			BuyManager.SendHst ((int)BuyManager.Category.SelectAttendant, profile.user_id, isFriend? 1 : 0, profile.cat_no, profile.GetCatLevel(), 0, 0, 0, 0);
		}

		SceneChange.Curtain ("ContestStage");
		// The heart is spent only here, so backing out of the theme or friend windows costs
		// nothing.
		SaveData.Instance.heart--;	//ハート減らす
	}

	//////////////////////////////////////////////////////////////////////
	//動画処理
	//////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Updates the video.
	/// </summary>
	private void UpdateVideo(){
		if (SaveData.Instance == null) {
			return;
		}
		
		// Truncates the timer to whole seconds.
		int timer = (int)SaveData.Instance.heartVideoTimer;
		if (timer <= 0) {
			videoTimeText.text = Localization.GetText ("t420");
			videoButton.interactable = true;
		} else {
			// Splits the remaining seconds into hours, minutes and seconds using MstData.Hour as
			// the seconds per hour, each padded to two digits. For example, 3725 seconds with an
			// hour of 3600 reads 01:02:05.
			videoTimeText.text = (timer / MstData.Hour).ToString ("D2") + ":" + (timer % MstData.Hour / 60).ToString ("D2") + ":" + ((timer % 60).ToString ("D2"));
			videoButton.interactable = false;
		}
	}

	/// <summary>
	/// Opens the video.
	/// </summary>
	public void OpenVideo(){
		// If no video is ready, an error shows and the start dialog stays closed.
		if (!MainManager.Instance.VideoReadey ()) {
			LoadingWindow.OpenError ();
			return;
		}
		videoStartWindow.openFlag = true;
	}

	/// <summary>
	/// Starts the video.
	/// </summary>
	public void StartVideo(){
		// ResultVideo runs as the callback once the video ends.
		MainManager.Instance.ShowVideo(ResultVideo);
	}

	/// <summary>
	/// Results the video.
	/// </summary>
	private void ResultVideo(){
		videoStartWindow.openFlag = false;
		videoResultWindow.openFlag = true;

		// Restarting heartVideoTimer disables the video button through UpdateVideo until the timer
		// reaches zero.
		SaveData.Instance.heart++;	//ハート増やす
		SaveData.Instance.heartVideoTimer = MstData.HeartVideoTime;	//タイマーは4時間
	}
}
