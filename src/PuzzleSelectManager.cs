/*
 * Builds the puzzle stage map. Stage groups of StageGroupIcon stages are instantiated up to
 * StageDispSpan stages past the stage returned by GetLastPuzzleStage, and the scroll content is
 * lengthened to fit. A jump menu gets one node per StageDispSpan range of all stages. Start may
 * open the ready window for the static StageNo, then scrolls to that stage or to stage 1. Update
 * refreshes the heart display and the auto-hiding jump button, and coroutines animate the menu
 * slide and jump scrolls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PuzzleSelectManager : MonoBehaviour {

	/// <summary>
	/// Consumed once in Start and reset to -1. Any value of 0 or less starts at stage 1.
	/// </summary>
	public static int StageNo = -1;		//指定のステージに飛ぶ
	[SerializeField]
	private MainTutorial mainTutorial;

	public const int StageGroupIcon = 100;		//1つのグループの数
	public const int StageDispSpan = 50;		//ジャンプのスパン
	/// <summary>
	/// Alternating extra content heights added per span in CreateStageIcon.
	/// </summary>
	public const float StagePositionSpan = 915;
	public const float StagePositionSpan2 = 1033;

	/// <summary>
	/// The stage InitializeScroll scrolls to.
	/// </summary>
	private int stageNo = -1;
	[SerializeField]
	private PuzzleSelectStageGroup stageGroupBase;		//ステージアイコンベース
	[SerializeField]
	private RectTransform scrollContent;                //移動オブジェクト
	private List<PuzzleSelectStageGroup> stageGroupList = new List<PuzzleSelectStageGroup>();	//作成したノードのリスト

	[Header("ジャンプ")]
	[SerializeField]
	private GameObject jumpObject;                      //Ｕｉ
	[SerializeField]
	private PuzzleSelectJumpNode jumpNodeBase;
	private const float moveJumpX = -96f;
	private bool isOpenJump = false;
	private Coroutine jumpUICoroutine;
	[SerializeField]
	private ScrollRect scrollRect;					//スクロールバー
	/// <summary>
	/// Content y values for the jump animation. jumpEndPos is also reused by InitializeScroll.
	/// </summary>
	private float jumpStartPos;
	private float jumpEndPos;
	private float jumpTime = 1.0f;
	private Coroutine jumpScrollCoroutine;
	[SerializeField]
	private GameObject jumpButton;					//ジャンプボタン
	private float jumpCloseCount = 0;			//ボタンを閉じる限界時間

	[SerializeField]
	[Header("レディダイアログ")]
	private PuzzleSelectReadyWindow readyWindow;

	[Header("ハート")]
	[SerializeField]
	private Text heartNumText;
	[SerializeField]
	private Text addHeartTimeText;

	//=========================================================
	//主処理
	//=========================================================
	void Start () {
		mainTutorial.Initialize ();

		if (MainTutorial.IsTutorial) {
			// The tutorial forces the hearts to 10.
			SaveData.Instance.heart = 10;
			MainTutorial.SetData (MainTutorial.Phase.OpenPuzzleHelp);	//特別コマンドへ
		}

		//***************************************
		jumpButton.transform.SetLocalScale (0);
		CreateStageIcon ();
		CreateJumpNode ();
		//***************************************

		if (StageNo > 0) {
			ClickStageNode (StageNo);
			stageNo = StageNo;
			StageNo = -1;
		} else {
			stageNo = 1;
		}

		InitializeScroll ();
	}

	private void InitializeScroll(){
		//スクロールを調整する////////RockNodeの位置がずれている対処法
		PuzzleSelectStageNode stageNode = stageGroupList[(stageNo - 1) / StageGroupIcon].GetStageNode (stageNo);
		Vector3 stagePos = scrollContent.InverseTransformPoint (stageNode.transform.position);

		// Places the stage 400 below the top, clamped between -height + 800 and 0. A stage at y
		// 1500 in content 3000 high gives -1100, inside the bounds.
		jumpEndPos = -stagePos.y + 400f;
		if (jumpEndPos < -scrollContent.sizeDelta.y + 800f) {
			jumpEndPos = -scrollContent.sizeDelta.y + 800f;
		}
		if (jumpEndPos > 0) {
			jumpEndPos = 0f;
		}
		scrollContent.anchoredPosition = new Vector2 (scrollContent.anchoredPosition.x, jumpEndPos);
	}

	void Update(){
		UpdateHeart ();
		UpdateJumpButton ();
	}

	//=========================================================
	//ステージアイコン生成
	//=========================================================
	public void CreateStageIcon() {
		int lastStageNo = SaveData.Instance.GetLastPuzzleStage();
		int total = WorldManager.GetStageTotal();

		if (lastStageNo > total) {
			lastStageNo = total;	//MAX値は制限
		}
			
		//最大表示パターン
		int maxStage = lastStageNo + StageDispSpan;
		if (lastStageNo == 0) {
			maxStage++;
		}
		if (maxStage > total) {
			maxStage = total;
		}

		// With maxStage 150, groupMax is 1 + 149 / 100 = 2, and stageResult is 1 + 149 / 50 = 3
		// spans.
		int groupMax = (maxStage - 1) / StageGroupIcon + 1;	//グループの最大数取得
		int stageResult = (maxStage - 1) / StageDispSpan + 1;	//コンテンツ増加用

		int length = stageResult;
		stageGroupBase.gameObject.SetActive(true);

		for(int k = 0; k < groupMax; k++){
			PuzzleSelectStageGroup newStageGroup = Instantiate (stageGroupBase);
			newStageGroup.transform.SetParent (stageGroupBase.transform.parent, false);
			// Each group sits 1948 above the previous one. Moving to first sibling draws later
			// groups beneath earlier ones.
			TransformExtension.AddLocalPositionY (newStageGroup.transform, k * 1948);
			newStageGroup.transform.SetAsFirstSibling ();
			stageGroupList.Add (newStageGroup);
			// Each group covers two spans, so the flag passes whether this group still has two
			// spans to show, and stageResult drops by 2 per group.
			stageGroupList [k].Initialzie ((k + 1), (stageResult >= 2), total, lastStageNo + 1, StageGroupIcon, StageDispSpan, SaveData.Instance.puzzleList,true, ClickStageNode);

			stageResult -= 2;
		}

		//ボタンを隠す
		stageGroupBase.gameObject.SetActive(false);

		//ScrollContentを再計算・増加させる
		float addContent = 0;

		// Spans beyond the first two add alternating heights. With 4 spans, k = 2 adds 1033 and k
		// = 3 adds 915, totalling 1948, which is one group's offset.
		for (int k = 2; k < length; k++) {
			if ((k % 2) != 0) {
				addContent += StagePositionSpan;
			} else {
				addContent += StagePositionSpan2;
			}
		}
		scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, (scrollContent.sizeDelta.y + addContent));
	}

	//=========================================================
	//ジャンプノード生成
	//=========================================================
	private void CreateJumpNode(){
		int lastStageNo = SaveData.Instance.GetLastPuzzleStage();
		int total = WorldManager.GetStageTotal();

		if (lastStageNo > total) {
			lastStageNo = total;	//MAX値は制限
		}

		//最大表示パターン
		int maxStage = lastStageNo + StageDispSpan;
		if (maxStage > total) {
			maxStage = total;
		}
		// Jump nodes cover all stages, not just the displayed window. A total of 500 gives 10
		// nodes, each told maxStage.
		int groupMax = (total - 1) / StageDispSpan + 1;

		jumpNodeBase.gameObject.SetActive (true);

		for(int k = 0; k < groupMax; k++){
			PuzzleSelectJumpNode newJumpNode = Instantiate (jumpNodeBase);
			newJumpNode.transform.SetParent (jumpNodeBase.transform.parent, false);
			newJumpNode.transform.SetAsFirstSibling ();
			newJumpNode.Initialize ((k + 1), maxStage, StageDispSpan);
		}
		jumpNodeBase.gameObject.SetActive (false);
	}

	//=========================================================
	//基本メニュー
	//=========================================================
	//ジャンプUIを開く
	public void ClickOpenJump(){
		if (jumpUICoroutine != null) {
			StopCoroutine (jumpUICoroutine);
			jumpUICoroutine = null;
		}

		// Stopping the running slide first keeps two coroutines from moving the menu at once.
		isOpenJump = !isOpenJump;
		jumpUICoroutine = StartCoroutine (UpdateJumpUI ());
		return;
	}
	private IEnumerator UpdateJumpUI(){

		float start = 0;
		float end = moveJumpX;

		if (!isOpenJump) {
			start = moveJumpX;
			end = 0;
		}

		float animCount = 0;
		// Slides over 0.5 seconds with InOutQuart, then snaps to end because the last frame can
		// carry animCount past 0.5.
		while (animCount < 0.5f) {
			animCount += Time.deltaTime;
			jumpObject.transform.SetLocalPositionX (Ease.InOutQuart (start, end, animCount / 0.5f));
			yield return null;
		}
		jumpObject.transform.SetLocalPositionX (end);
	}

	//=========================================================
	//ジャンプ処理
	//=========================================================
	//ジャンプする
	public void ClickJumpNode(int stageId, int stageIndex){
		
		ClickOpenJump ();

		//ジャンプ位置を算出
		PuzzleSelectStageNode stageNode = stageGroupList [(stageIndex - 1) / 2].GetStageNode(stageId);
		Vector3 stagePos = scrollContent.InverseTransformPoint (stageNode.transform.position);

		Debug.Log (stagePos);

		// Disabling the ScrollRect stops drag and inertia from fighting the animation.
		// UpdateJumpScroll re-enables it at the end.
		scrollRect.velocity = Vector2.zero;
		scrollRect.enabled = false;

		jumpStartPos = scrollContent.anchoredPosition.y;
		jumpEndPos = -stagePos.y + 208f;	//208はステージ移動時の補正値

		// Time scales with distance at 0.3 seconds per 950 units, so 1900 units take 0.6 seconds.
		// A zero distance skips the loop and just snaps.
		jumpTime = Mathf.Abs(jumpEndPos - jumpStartPos) / 950 * 0.3f;

		if (jumpScrollCoroutine != null) {
			StopCoroutine (jumpScrollCoroutine);
			jumpScrollCoroutine = null;
		}
		jumpScrollCoroutine = StartCoroutine (UpdateJumpScroll ());
	}
	private IEnumerator UpdateJumpScroll(){
		float animCount = 0f;
		while (animCount < jumpTime) {
			animCount += Time.deltaTime;
			scrollContent.anchoredPosition = new Vector2(scrollContent.anchoredPosition.x, Ease.Linear (jumpStartPos, jumpEndPos, animCount / jumpTime));
			yield return null;
		}
		scrollContent.anchoredPosition = new Vector2(scrollContent.anchoredPosition.x, (jumpEndPos));
		scrollRect.enabled = true;
	}
	//=========================================================
	//UpdateJumpScroll・ボタンＵＩ共通
	//=========================================================
	public void UpdateSscroll(Vector2 move){
		// Any scroll, whatever the move, keeps the jump button shown for 2 more seconds.
		jumpCloseCount = 2;
	}

	//=========================================================
	//ジャンプボタンＵＩ
	//=========================================================
	private void UpdateJumpButton(){

		// The countdown pauses while the jump menu is open, so the button stays visible.
		if (!isOpenJump) {
			jumpCloseCount -= Time.deltaTime;
		}

		//表示パターン
		if (jumpCloseCount > 0) {
			// Grows at 5 per second, about 0.2 seconds from 0 to 1, and is clamped at 1.
			if (jumpButton.transform.localScale.x < 1) {
				TransformExtension.AddLocalScale (jumpButton.transform, 5 * Time.deltaTime);
				if (jumpButton.transform.localScale.x > 1) {
					TransformExtension.SetLocalScale (jumpButton.transform, 1f);
				}
			}
		}

		//非表示パターン
		if (jumpCloseCount <= 0) {
			// Shrinks at the same rate and is clamped at 0.
			if (jumpButton.transform.localScale.x > 0) {
				TransformExtension.AddLocalScale (jumpButton.transform, -5 * Time.deltaTime);
				if (jumpButton.transform.localScale.x < 0) {
					TransformExtension.SetLocalScale (jumpButton.transform, 0);
				}
			}
		}
	}

	//=========================================================
	//ステージノード
	//=========================================================
	public void ClickStageNode(int stageNo){
		// Closes an open jump menu before the ready window appears.
		if (isOpenJump) {
			ClickOpenJump ();
		}
		readyWindow.Open(stageNo);
	}

	//=========================================================
	//ハートマネージャー
	//=========================================================
	private void UpdateHeart(){
		if (SaveData.Instance == null) {
			return;
		}

		//heart
		int heartNum = SaveData.Instance.heart;
		// Negative heart counts show as 0.
		if (heartNum > 0) {
			heartNumText.text = heartNum.ToString ();
		} else {
			heartNumText.text = "0";
		}

		//time
		if (heartNum >= 10) {
			addHeartTimeText.text = "MAX!";
		} else {
			int time = (int)SaveData.Instance.addHeartTimer;
			// Shows minutes and seconds, so 125 reads 02:05. Minutes past 99 print three digits.
			addHeartTimeText.text = (time / 60).ToString ("D2") + ":" + (time % 60).ToString ("D2");
		}
	}
}
