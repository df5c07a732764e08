using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The event twin of PuzzleSelectReadyWindow: the stars of an event stage, a boost bought with
/// diamonds (BuyManager.Category.EventBoost 1 or 2; the server starts it from the purchase), then
/// the event's puzzle stage (scene "EventStage", whose result window is EventStageResultWindow), which plays the puzzle stage the event stage uses.
/// </summary>
public class EventSelectReadyWindow : MonoBehaviour
{
	[Header("レディダイアログ")]
	[SerializeField]
	private Window readyWindow;
	[SerializeField]
	private Text readyTitleText;
	[SerializeField]
	private GameObject[] starObjects;

	[Header("ブースト")]
	[SerializeField]
	private GameObject[] boostCheckObjects;
	[SerializeField]
	private Text[] boostPriceTexts;

	[Header("ねこ缶")]
	[SerializeField]
	private Text diamondText;

	[SerializeField]
	private LifeRecoveryWindow lifeRecoveryWindow;
	[SerializeField]
	private LackWindow lackWindow;
	[SerializeField]
	private DiamondShop diamondShop;

	private int stageNo;
	/// <summary>
	/// The boost picked (its EventBoost id), 0 for none.
	/// </summary>
	private int boostId;

	public void Open(int stageNo)
	{
		this.stageNo = stageNo;

		// The best stars of a cleared stage, one digit a stage in the user's event data.
		var stageList = EventManager.Json.userEvent.stageList;
		int currStar = stageList.Count >= stageNo ? stageList[stageNo - 1] : 0;
		for (int i = 0, imax = starObjects.Length; i < imax; i++)
		{
			starObjects[i].SetActive(i < currStar);
		}

		boostId = 0;
		for (int i = 0, imax = boostCheckObjects.Length; i < imax; i++)
		{
			boostCheckObjects[i].SetActive(false);
			boostPriceTexts[i].text = "x" + BuyManager.GetPrice(BuyManager.Category.EventBoost, i + 1);
		}

		readyTitleText.text = "Stage " + stageNo.ToString();
		diamondText.text = SaveData.Instance.diamond.ToString();

		readyWindow.openFlag = true;
	}

	/// <summary>
	/// Picks boost id (1 or 2), or drops it when picked already; one boost at a time.
	/// </summary>
	public void ClickBoost(int id)
	{
		if (boostId == id)
		{
			boostId = 0;
		}
		else if (SaveData.Instance.diamond >= BuyManager.GetPrice(BuyManager.Category.EventBoost, id))
		{
			boostId = id;
		}
		else
		{
			lackWindow.CheckCurrency(BuyManager.CurrencyType.Diamond);
		}

		for (int i = 0, imax = boostCheckObjects.Length; i < imax; i++)
		{
			boostCheckObjects[i].SetActive(i + 1 == boostId);
		}
	}

	public void ClickDiamond()
	{
		diamondShop.Open();
	}

	/// <summary>
	/// With no hearts the recovery window opens instead. The picked boost is bought, a heart is
	/// spent, and the stage is handed on: to the server's ClearStage (EventJson value Stage), to
	/// the result (EventSelectManager.StageNo) and to the puzzle (its use_stage).
	/// </summary>
	public void ClickPlay()
	{
		if (SaveData.Instance.heart <= 0)
		{
			lifeRecoveryWindow.Open();
			return;
		}

		if (boostId > 0 && !BuyManager.BuyItem(BuyManager.Category.EventBoost, boostId, 1, true))
		{
			lackWindow.CheckCurrency(BuyManager.CurrencyType.Diamond);
			return;
		}

		SaveData.Instance.heart--;
		EventManager.Json.SetValue((int)EventManager.MasterType.Stage, stageNo);
		EventSelectManager.StageNo = stageNo;
		WorldManager.SetStageNumber(EventManager.Json.GetMstEventStage(stageNo).use_stage);
		StageModeManager.DispStageNo = stageNo;
		SceneChange.Curtain("EventStage", true);
	}
}
