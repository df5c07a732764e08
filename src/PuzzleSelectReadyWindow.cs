/*
 * Drives the dialog shown before a puzzle stage starts. Open fills it for one stage with the
 * earned stars, the three start items with their price or owned count, and the drop reward or
 * exchange state. Item clicks toggle entries in BlockManager.startCreateBlocks and reserve
 * diamonds in minusDiamond for items not owned. ClickPlay buys those items, spends a heart and
 * changes scene. Each frame the diamond counter animates toward the balance minus the reservation.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PuzzleSelectReadyWindow : MonoBehaviour {
	[Header("レディダイアログ")]
	[SerializeField]
	private Window readyWindow;
	[SerializeField]
	private Text readyTitleText;
	[SerializeField]
	private GameObject[] starObjects;

	[Header("アイテム")]
	[SerializeField]
	private Text itemDesText;
	[SerializeField]
	private GameObject[] bombCheckObjects;
	[SerializeField]
	private GameObject bombPriceObject;
	[SerializeField]
	private Text bombPriceText;
	[SerializeField]
	private Text bombPossesionText;
	[SerializeField]
	private GameObject[] crossCheckObjects;
	[SerializeField]
	private GameObject crossPriceObject;
	[SerializeField]
	private Text crossPriceText;
	[SerializeField]
	private Text crossPossesionText;
	[SerializeField]
	private GameObject[] rainbowCheckObjects;
	[SerializeField]
	private GameObject rainbowPriceObject;
	[SerializeField]
	private Text rainbowPriceText;
	[SerializeField]
	private Text rainbowPossesionText;

	[Header("ドロップ")]
	[SerializeField]
	GameObject dropAllObject;
	[SerializeField]
	GameObject exchangeLimitObject;
	[SerializeField]
	GameObject dropObject;
	[SerializeField]
	GameObject getObject;
	[SerializeField]
	GameObject exchangeObject;
	[SerializeField]
	Image[] dropImages;
	[SerializeField]
	GameObject[] dropStars1;
	[SerializeField]
	GameObject[] dropStars2;
	[SerializeField]
	Image dropCurrency;
	[SerializeField]
	Text normalDropText;
	[SerializeField]
	Text rareDropText;
	[SerializeField]
	Text exchangeText;

	[Header("ねこ缶")]
	[SerializeField]
	private Text diamondText;
	/// <summary>
	/// Divisor for the counter step, so a large change is spread over about this many frames.
	/// </summary>
	const int DispFrame = 60;
	/// <summary>
	/// Diamonds reserved by checked items that are not owned; the displayed balance subtracts it.
	/// </summary>
	int minusDiamond;
	/// <summary>
	/// Value currently shown, stepped toward the target each frame.
	/// </summary>
	int dispDiamond;
	/// <summary>
	/// Last target seen; a difference triggers recomputing the step size.
	/// </summary>
	int diamondNumPrev;
	/// <summary>
	/// Per-frame step, recomputed only when the target changes.
	/// </summary>
	int addNumDiamond;

	[Header("ハート回復")]
	[SerializeField]
	private LifeRecoveryWindow lifeRecoveryWindow;

	[Header("課金")]
	[SerializeField]
	private LackWindow lackWindow;

	int stageNo;
	[SerializeField]
	private DiamondShop diamondShop;

	[Header("ハート")]
	[SerializeField]
	private Text heartNumText;

	public void Open(int stageNo){
		this.stageNo = stageNo;

		int currStar = SaveData.Instance.GetPuzzleRank(stageNo);
		for(int i = 0, imax = starObjects.Length; i < imax; i++){
			starObjects[i].SetActive(i < currStar);
		}

		itemDesText.text = Localization.GetText("t255");

		// ブロック類
		BlockManager.startCreateBlocks.Clear();
		// Start items begin unchecked. The price shows only when none are owned: bombs and crosses
		// cost 10 and rainbow 13, the same prices the click handlers pass.
		Utility.SetActive(bombCheckObjects, false);
		bombPriceObject.SetActive(SaveData.Instance.puzzleBomb == 0);
		if(bombPriceObject.activeSelf){
			bombPriceText.text = "x" + 10;
			bombPossesionText.text = string.Empty;
		}else{
			bombPriceText.text = string.Empty;
			bombPossesionText.text = "x" + SaveData.Instance.puzzleBomb;
		}

		Utility.SetActive(crossCheckObjects, false);
		crossPriceObject.SetActive(SaveData.Instance.puzzleCross == 0);
		if(crossPriceObject.activeSelf){
			crossPriceText.text = "x" + 10;
			crossPossesionText.text = string.Empty;
		}else{
			crossPriceText.text = string.Empty;
			crossPossesionText.text = "x" + SaveData.Instance.puzzleCross;
		}

		Utility.SetActive(rainbowCheckObjects, false);
		rainbowPriceObject.SetActive(SaveData.Instance.puzzleRainbow == 0);
		if(rainbowPriceObject.activeSelf){
			rainbowPriceText.text = "x" + 13;
			rainbowPossesionText.text = string.Empty;
		}else{
			rainbowPossesionText.text = "x" + SaveData.Instance.puzzleRainbow;
			rainbowPriceText.text = string.Empty;
		}

		MstStageDrop stageDrop = MstData.GetPuzzleStageDropFromStageId(stageNo);
		if(stageDrop != null){
			// A drop is shown when the stage always drops (first false), or when it is a
			// first-clear drop and the player's stars are below needStar; && binds tighter than
			// ||.
			if(stageDrop.first && currStar < stageDrop.needStar || !stageDrop.first){
				// ドロップあり
				dropAllObject.SetActive(true);

				int possesionNum = BuyManager.GetPossesionNum(stageDrop.itemCategory, stageDrop.itemId);
				// At the building or cat possession cap the drop cannot be received, so the
				// exchange panel replaces the get panel.
				bool cannotDrop = stageDrop.itemCategory == BuyManager.Category.Building && possesionNum >= MstData.MaxPossesionBuilding
					|| stageDrop.itemCategory == BuyManager.Category.Cat && possesionNum >= MstData.CatTypeCapacityMax;

				int convert = 0;
				int convertMax = 0;

				getObject.SetActive(!cannotDrop);
				exchangeObject.SetActive(cannotDrop);

				// Exchange counters: buildings convert to PadPoint with a limit of 30 and cats to
				// Diamond with a limit of 3; other categories show 0/0.
				if(stageDrop.itemCategory == BuyManager.Category.Building){
					dropCurrency.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon(BuyManager.CurrencyType.PadPoint);
					convert = SaveData.Instance.convertPadPoint;
					convertMax = 30;
				}else if(stageDrop.itemCategory == BuyManager.Category.Cat){
					dropCurrency.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon(BuyManager.CurrencyType.Diamond);
					convert = SaveData.Instance.convertDiamond;
					convertMax = 3;
				}
				exchangeText.text = convert.ToString() + "/" + convertMax.ToString();
				// Once the exchange limit is reached, the limit notice replaces the drop display.
				if(cannotDrop && convert >= convertMax){
					exchangeLimitObject.SetActive(true);
					dropObject.SetActive(false);
				}else{
					// First-clear drops show the normal text with needStar; repeatable drops show
					// the rare text. Rarity stars come from the building master, and other
					// categories show none.
					if(stageDrop.first){
						exchangeLimitObject.SetActive(false);
						dropObject.SetActive(true);
						var sprite = BuyManager.GetSprite(stageDrop.itemCategory, stageDrop.itemId);
						for(int i = 0, imax = dropImages.Length; i < imax; i++){
							dropImages[i].sprite = sprite;
						}
						normalDropText.gameObject.SetActive(true);
						rareDropText.gameObject.SetActive(false);
						normalDropText.text = Localization.GetText("t324") + stageDrop.needStar.ToString() + Localization.GetText("t325");
						if(stageDrop.itemCategory == BuyManager.Category.Building){
							var b = MstData.GetMstBuilding(stageDrop.itemId);
							SetStarObject(b.rare, dropStars1);
							SetStarObject(b.rare, dropStars2);
						}else{
							SetStarObject(0, dropStars1);
							SetStarObject(0, dropStars2);
						}
					}else{
						exchangeLimitObject.SetActive(false);
						dropObject.SetActive(true);
						normalDropText.gameObject.SetActive(false);
						rareDropText.gameObject.SetActive(true);
						var sprite = BuyManager.GetSprite(stageDrop.itemCategory, stageDrop.itemId);
						for(int i = 0, imax = dropImages.Length; i < imax; i++){
							dropImages[i].sprite = sprite;
						}
						if(stageDrop.itemCategory == BuyManager.Category.Building){
							var b = MstData.GetMstBuilding(stageDrop.itemId);
							SetStarObject(b.rare, dropStars1);
							SetStarObject(b.rare, dropStars2);
						}else{
							SetStarObject(0, dropStars1);
							SetStarObject(0, dropStars2);
						}
					}
				}
			}else{
				SetNoneDrop();
			}
		}else{
			SetNoneDrop();
		}

		readyTitleText.text = "Stage " + stageNo.ToString();

		// The counter starts at the real balance with no reservation, so it does not animate when
		// the dialog opens.
		dispDiamond = SaveData.Instance.diamond;
		minusDiamond = 0;

		MainTutorial.SetData(MainTutorial.Phase.GoPuzzleStage);

		readyWindow.openFlag = true;
	}

	void SetNoneDrop(){
		dropAllObject.SetActive(false);
	}

	bool CheckConvertLimit(MstStageDrop stageDrop){
		switch(stageDrop.itemCategory){
			case BuyManager.Category.Building:
				if(SaveData.Instance.convertPadPoint >= 30){
					exchangeLimitObject.SetActive(true);
					dropObject.SetActive(false);
					return true;
				}
				break;
			case BuyManager.Category.Cat:
				if(SaveData.Instance.convertDiamond >= 3){
					exchangeLimitObject.SetActive(true);
					dropObject.SetActive(false);
					return true;
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Shows the first star objects: star 3 with five objects activates three.
	/// </summary>
	void SetStarObject(int star, GameObject[] objects){
		for(int i = 0, imax = objects.Length; i < imax; i++){
			objects[i].SetActive(i < star);
		}
	}

	public void ClickBomb(){
		ClickItem(BlockManager.Type.Bomb, SaveData.Instance.puzzleBomb, 10, bombCheckObjects, "t257");
	}

	public void ClickCross(){
		ClickItem(BlockManager.Type.CrossRelease, SaveData.Instance.puzzleCross, 10, crossCheckObjects, "t258");
	}

	public void ClickRainbow(){
		ClickItem(BlockManager.Type.SameColorRelease, SaveData.Instance.puzzleRainbow, 13, rainbowCheckObjects, "t259");
	}

	/// <summary>
	/// Toggles a start item. A click is accepted when the item is owned, the unreserved diamonds
	/// cover the price, or the item is already checked, so it can always be unchecked. Otherwise
	/// the lack window opens. The first check object stands for the item's selected state.
	/// </summary>
	void ClickItem(BlockManager.Type type, int possesion, int price, GameObject[] selectObjects, string desKey){
		itemDesText.text = Localization.GetText(desKey);

		if(possesion > 0 || SaveData.Instance.diamond - minusDiamond >= price || selectObjects[0].activeSelf){
			
				// Removing before any add keeps the type in the list at most once, and also drops
				// it when unchecking.
				BlockManager.startCreateBlocks.Remove(type);
			if(!selectObjects[0].activeSelf){
				Utility.SetActive(selectObjects, true);
				BlockManager.startCreateBlocks.Add(type);
				// Only unowned items reserve diamonds: checking a bomb with none owned adds 10 to
				// minusDiamond, and unchecking it subtracts 10.
				if(possesion <= 0){
					minusDiamond += price;
				}
			}else{
				Utility.SetActive(selectObjects, false);
				if(possesion <= 0){
					minusDiamond -= price;
				}
			}
		}else{
			lackWindow.CheckCurrency(BuyManager.CurrencyType.Diamond);
		}
	}

	public void ClickDiamond(){
		diamondShop.Open();
	}

	/// <summary>
	/// With no hearts left, the recovery window opens and nothing else happens. Checked items with
	/// none owned are bought one each, and then the reservation is cleared.
	/// </summary>
	public void ClickPlay(){
		if(SaveData.Instance.heart <= 0){
			lifeRecoveryWindow.Open();
			return;
		}

		// アイテムチェック
		if(bombCheckObjects[0].activeSelf && SaveData.Instance.puzzleBomb <= 0){
			BuyManager.BuyItem(BuyManager.Category.PuzzleBomb, 0, 1, true);
		}
		if(crossCheckObjects[0].activeSelf && SaveData.Instance.puzzleCross <= 0){
			BuyManager.BuyItem(BuyManager.Category.PuzzleCross, 0, 1, true);
		}
		if(rainbowCheckObjects[0].activeSelf && SaveData.Instance.puzzleRainbow <= 0){
			BuyManager.BuyItem(BuyManager.Category.PuzzleRainbow, 0, 1, true);
		}
		minusDiamond = 0;
		// ハート数減少
			SaveData.Instance.heart--;
			// The stage number is handed to PuzzleSelectManager and WorldManager before the scene
			// change to the stage.
			PuzzleSelectManager.StageNo = stageNo;
			WorldManager.SetStageNumber(stageNo);
			SceneChange.Curtain("PuzzleStage", true);
	}

	void Update(){
		UpdateDiamond();
		UpdateHeart();
	}

	/// <summary>
	/// When the target changes, the step is the gap divided by DispFrame, with a minimum of 1. A
	/// gap of 600 moves 10 per frame for about 60 frames, while a gap of 30 moves 1 per frame. An
	/// overshoot is clamped to the target.
	/// </summary>
	void UpdateDiamond(){
		if(SaveData.Instance == null){
			return;
		}
		int diamondNum = SaveData.Instance.diamond - this.minusDiamond;
		bool isChangeDiamond = false;
		if(diamondNum != diamondNumPrev){
			isChangeDiamond = true;
			diamondNumPrev = diamondNum;
		}
		if(dispDiamond < diamondNum){
			if(isChangeDiamond){
				addNumDiamond = (diamondNum - dispDiamond) / DispFrame;
			}
			if(addNumDiamond <= 0){
				addNumDiamond = 1;
			}
			dispDiamond += addNumDiamond;
			if(dispDiamond > diamondNum){
				dispDiamond = diamondNum;
			}
		}else if(dispDiamond > diamondNum){
			if(isChangeDiamond){
				addNumDiamond = (dispDiamond - diamondNum) / DispFrame;
			}
			if(addNumDiamond <= 0){
				addNumDiamond = 1;
			}
			dispDiamond -= addNumDiamond;
			if(dispDiamond < diamondNum){
				dispDiamond = diamondNum;
			}
		}
		diamondText.text = dispDiamond.ToString();
	}

	void UpdateHeart(){
		if(SaveData.Instance == null){
			return;
		}
		heartNumText.text = "1";
	}
}
