/*
 * Runs the event stage select screen. Start shows the help once, builds the stage groups, opens
 * the ready dialog for a stage handed over in StageNo, then scrolls to that stage and shows the
 * points. Update refreshes the heart and boost displays every frame and sends Escape back to
 * BeforeEventScene. Stage taps from the groups arrive at ClickStageNode.
 */
using JALNEDOR.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントステージセレクトマネージャー
/// </summary>
public class EventSelectManager : MonoBehaviour
{
	/// <summary>
	/// Set before this scene loads to preselect a stage. Start consumes a value above 0 once, after
	/// clamping it to the master stage count, and resets it to -1.
	/// </summary>
	public static int		StageNo				= -1;
	public static string	BeforeEventScene		= string.Empty;

	public const int		StageGroupIcon		= 10;
	public const int		StageDispSpan		= 10;

	[SerializeField]
	private EventHelpWindow helpWindow			= null;

	public const float StagePositionSpan = 1375.0f;

	[SerializeField]
	[Header("ステージアイコン")]
	private PuzzleSelectStageGroup stageGroupBase = null;
	[SerializeField]
	private RectTransform	scrollContent			= null;

	[SerializeField]
	[Header("レディダイアログ")]
	private EventSelectReadyWindow readyWindow		= null;

	[SerializeField]
	[Header("ハート")]
	private Text			heartNumText			= null;
	[SerializeField]
	private Text			addHeartTimeText		= null;

	[Header("イベントUI")]
	[SerializeField]
	private GameObject		boostObject				= null;
	[SerializeField]
	private Image			boostImage				= null;
	[SerializeField]
	private Text			boostText				= null;
	[SerializeField]
	private Text			pointText				= null;

	private int				stageNo					= -1;
	private List<PuzzleSelectStageGroup>	stageGroupList = new List<PuzzleSelectStageGroup>();

	void Start()
	{
		EventJson eventJson = EventManager.Json;

		// 未読ならヘルプを表示
		if(!SaveData.Instance.readEventHelp)
		{
			helpWindow.Open();
			SaveData.Instance.readEventHelp = true;
		}

		CreateStageIcon();

		if(StageNo > 0)
		{
			if(StageNo > EventManager.Json.stageList.Count)
			{
				StageNo = EventManager.Json.stageList.Count;
			}

			ClickStageNode(StageNo);
			stageNo = StageNo;
			StageNo = -1;
		}
		else
		{
			stageNo = 1;
		}

		InitializeScroll();
		SetPoint();
	}

	private void InitializeScroll()
	{
		// Each group holds StageGroupIcon stages, so stage 15 is looked up in group (15-1)/10 = 1.
		PuzzleSelectStageNode stageNode = stageGroupList[(stageNo - 1) / StageGroupIcon].GetStageNode(stageNo);
		Vector3 position				= scrollContent.InverseTransformPoint(stageNode.transform.position);
		// Turns the node's content-space y into a scroll offset 400 units away, then clamps it
		// between -(content height) + 800 and 0. For example, a node at y 2000 in content 3000
		// high gives -1600, which is inside the range.
		position.y						= -position.y + 400;

		if(position.y < -scrollContent.sizeDelta.y + 800)
		{
			position.y = -scrollContent.sizeDelta.y + 800;
		}
		if(position.y > 0)
		{
			position.y = 0;
		}

		scrollContent.anchoredPosition	= new Vector2(scrollContent.anchoredPosition.x, position.y);
	}

	void Update()
	{
		UpdateHeart();
		UpdateBoost();

		if(Input.GetKeyDown(KeyCode.Escape) && !string.IsNullOrEmpty(BeforeEventScene))	// バックボタンはノーキャンセル必殺
		{
			SceneChange.FadeInOut(BeforeEventScene, true);
		}
	}

	/// <summary>
	/// ステージアイコン生成
	/// </summary>
	public void CreateStageIcon()
	{
		EventJson eventJson		= EventManager.Json;

		// Takes the cleared count, capped at the master count, and builds StageDispSpan more
		// stages, plus one when nothing is cleared, capped again. For example, 23 cleared of 100
		// gives 33 stages in (33-1)/10+1 = 4 groups, and 0 cleared gives 11 stages in 2 groups.
		int	nowLastStage		= (eventJson.userEvent.stageList.Count > eventJson.stageList.Count ? eventJson.stageList.Count : eventJson.userEvent.stageList.Count);
		int releaseLastStage	= nowLastStage + StageDispSpan + (nowLastStage == 0 ? 1 : 0);

		if(releaseLastStage > eventJson.stageList.Count)
		{
			releaseLastStage = eventJson.stageList.Count;
		}

		int	groupCount			= (releaseLastStage - 1) / StageGroupIcon + 1;
		int positionGroupCount	= (releaseLastStage - 1) / StageGroupIcon + 1;

		stageGroupBase.gameObject.SetActive(true);

		// 通常
		for(int i = 0; i < groupCount; ++i)
		{
			PuzzleSelectStageGroup stageGroup = Instantiate(stageGroupBase);
			stageGroup.transform.SetParent(stageGroupBase.transform.parent, false);
			stageGroup.transform.AddLocalPositionY(i * StagePositionSpan);
			// Each group sits StagePositionSpan higher than the one before and becomes the first
			// sibling, so later groups are drawn beneath earlier ones.
			stageGroup.transform.SetAsFirstSibling();
			stageGroupList.Add(stageGroup);

			// nowLastStage + 1, the stage right after the last cleared one, is passed as the
			// release point.
			stageGroupList[i].Initialzie(i + 1, false, eventJson.stageList.Count, nowLastStage + 1, StageGroupIcon, StageDispSpan, eventJson.userEvent.stageList, false, ClickStageNode);
		}

		stageGroupBase.gameObject.SetActive(false);

		float sizeUpper = 0;

		// Adds StagePositionSpan for each group beyond the first, so 4 groups make the content
		// 4125 taller.
		for(int i = 1; i < positionGroupCount; ++i)
		{
			sizeUpper += StagePositionSpan;
		}

		scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, scrollContent.sizeDelta.y + sizeUpper);
	}

	/// <summary>
	/// ステージクリック
	/// </summary>
	/// <param name="stageNo"></param>
	public void ClickStageNode(int stageNo)
	{
		readyWindow.Open(stageNo);
	}

	/// <summary>
	/// ハート更新
	/// </summary>
	private void UpdateHeart()
	{
		if(SaveData.Instance == null)
		{
			return;
		}

		int heart = SaveData.Instance.heart;

		// ハートの有無
		if(heart > 0)
		{
			heartNumText.text = heart.ToString();
		}
		else
		{
			heartNumText.text = "0";
		}

		// ハート増加タイマー
		if(heart >= 10)
		{
			addHeartTimeText.text = "MAX!";
		}
		else
		{
			int second	= (int)(SaveData.Instance.addHeartTimer);
			addHeartTimeText.text = (second / 60).ToString("D2") + ":" + (second % 60).ToString("D2");
		}
	}

	/// <summary>
	/// ポイントを設定
	/// </summary>
	private void SetPoint()
	{
		pointText.text = EventManager.Json.userEvent.point + "pt";
	}

	/// <summary>
	/// ブースト更新
	/// </summary>
	private void UpdateBoost()
	{
		if(EventManager.GetBoostType() == (int)EventBoostType.None)
		{
			if(boostObject.activeSelf)
			{
				boostObject.SetActive(false);
			}

			return;
		}
		else
		{
			boostObject.SetActive(true);
		}

		// 画像更新
		string iconName = "boost_item_" + EventManager.GetBoostType();

		// Compares sprite names so the sprite is fetched again only when the boost type changes.
		if(boostImage.sprite == null || boostImage.sprite.name != iconName)
		{
			boostImage.sprite = SpriteAtlasHolder.Instance.GetUISprite(iconName);
		}

		// 有効期限
		System.TimeSpan restTime	= EventManager.Json.userEvent.BoostDatetime - JsonBase.CurrentDatetime;
		// Shows the remaining boost time as mm:ss, so 125 seconds gives 02:05. Minutes are not
		// wrapped into hours, so 6000 seconds gives 100:00.
		int second					= (int)restTime.TotalSeconds;
		boostText.text				= (second / 60).ToString("D2") + ":" + (second % 60).ToString("D2");
	}
}
