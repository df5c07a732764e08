/*
 * Draws one owned building in the storage list: icon, rarity stars, element, charm, favorite mark,
 * sale lock and a placement badge. Outside contest mode the badge reflects useFlag; in contest
 * mode it marks whether the building is selected in the contest theme window. A click goes to
 * StorageWindow. A press toggles favorite and redraws by calling Initialize again with the stored
 * arguments.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorageNode : MonoBehaviour {
	[SerializeField]
	private StorageWindow storageWindow;
	[SerializeField]
	private Image iconImage;
	[SerializeField]
	private GameObject[] starObjects;
	[SerializeField]
	private Image elementImage;
	[SerializeField]
	private Image putObject;
	[SerializeField]
	private GameObject favoriteObject;
	[SerializeField]
	private GameObject charmObject;
	[SerializeField]
	private Text charmText;
	[SerializeField]
	private GameObject lockObject;
	[SerializeField]
	private Image putFrameImage;
	[SerializeField]
	private Color houseFrameColor = Color.white;
	[SerializeField]
	private Color studioFrameColor = Color.white;
	[SerializeField]
	private Color contestFrameColor = Color.white;

	MstBuilding mstBuilding;
	UserBuildingData userBuilding;
	bool isSale, isContest;

	public void Initialize(MstBuilding mstBuilding, Sprite sp, UserBuildingData userBuilding,bool isSale, bool isContest){
		this.mstBuilding = mstBuilding;
		this.userBuilding = userBuilding;
		this.isSale = isSale;
		this.isContest = isContest;
		iconImage.sprite = sp;
		for(int i = 0, imax = starObjects.Length; i < imax; i++){
			starObjects[i].SetActive(i < mstBuilding.rare);
		}
		// An element of 0 or below hides the icon.
		if(mstBuilding.element > 0){
			elementImage.gameObject.SetActive(true);
			elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);
			elementImage.transform.AddLocalPositionX(1f);
			elementImage.transform.AddLocalPositionX(-1f);
		}else{
			elementImage.gameObject.SetActive(false);
		}
		// Charm is hidden for category 3 and for buildings with no base charm; the shown value is
		// the base charm plus the user's added charm.
		charmObject.SetActive(mstBuilding.category != 3 && mstBuilding.charm > 0);
		if(charmObject.activeSelf){
			charmText.text = (mstBuilding.charm + userBuilding.charm).ToString();
		}
		if(!isContest){
			// useFlag 0 shows sprite put_icon_1 with the house frame colour, and 1 shows
			// put_icon_2 with the studio colour; any other value hides the badge and frame.
			bool active = userBuilding.useFlag == 0 || userBuilding.useFlag == 1;
			putObject.gameObject.SetActive(active);
			putFrameImage.gameObject.SetActive(active);
			if(active){
				putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userBuilding.useFlag + 1));
				putFrameImage.color = userBuilding.useFlag == 0 ? houseFrameColor : studioFrameColor;
			}
		}else{
			bool active = false;
			// Category 3 items match the selected wall (type 1) or floor (type 2) by reference;
			// other categories ask the theme window.
			if(mstBuilding.category == 3){
				if(mstBuilding.type == 1){
					active = storageWindow.contestThemeWindow.selectWall == mstBuilding;
				}else if(mstBuilding.type == 2){
					active = storageWindow.contestThemeWindow.selectFloor == mstBuilding;
				}
			}else{
				active = storageWindow.contestThemeWindow.IsSelectBuilding(mstBuilding, userBuilding);
			}
			putObject.gameObject.SetActive(active);
			putFrameImage.gameObject.SetActive(active);
			if(putObject.gameObject.activeSelf){
				putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("bt_contest");
				putFrameImage.color = contestFrameColor;
			}
		}
		favoriteObject.SetActive(userBuilding.favorite == 1);
		// In sale mode a building is locked when it is not priced in PadPoint or when it is a
		// favorite.
		lockObject.SetActive(isSale && (mstBuilding.moneyType != (int)BuyManager.CurrencyType.PadPoint || userBuilding.favorite == 1));
	}

	public void ClickNode(){
		storageWindow.ClickIdentityNode(mstBuilding, userBuilding);
	}

	/// <summary>
	/// Flips favorite between 0 and 1, then redraws so the favorite mark and sale lock update.
	/// </summary>
	public void PressNode(){
		userBuilding.favorite = userBuilding.favorite == 1 ? 0 : 1;
		Initialize(mstBuilding, iconImage.sprite, userBuilding, isSale, isContest);
	}

}
