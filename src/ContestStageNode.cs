/*
 * Fills one slot of the contest stage theme window with a building or a cat, and sends taps on the
 * slot back to that window. Initialize clears every display. InitializeBack shows a building's
 * icon and element and clears the charm text. InitializeBuilding and InitializeCat also write the
 * charm total, adding a bonus suffix when the contest's bonus elements match. The agree marker
 * shows whenever at least one element matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContestStageNode : MonoBehaviour
{
	[SerializeField]
    private ContestStageThemeWindow themeWindow;
	[SerializeField]
	private Image iconImage;
	[SerializeField]
	private Text charmText;
	[SerializeField]
	private Image elementImage;
	[SerializeField]
	private GameObject agreeObject;

	[SerializeField]
	private Image element2Image;	//猫のみ
	[SerializeField]
	private GameObject catScaleObject;  //猫のみ
    [SerializeField]
    private Image dressImage;   //着せ替え情報


    /// <summary>
    /// element2Image and dressImage are null-checked here, so this works on nodes that leave them
    /// unassigned; InitializeCat uses them without a check.
    /// </summary>
    public void Initialize()
	{
		iconImage.gameObject.SetActive(false);
		charmText.text = string.Empty;
		elementImage.gameObject.SetActive(false);
		agreeObject.SetActive(false);
		if(element2Image != null)
		{
			element2Image.gameObject.SetActive(false);
		}	
        if(dressImage != null)
        {
            dressImage.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Charm is the master charm plus the owned building's charm, and the toy bonus is shown only
    /// on a bonusElement1 match: charm 10, user charm 5 and toy bonus 3 give "15+3", while no match
    /// gives "15".
    /// </summary>
    public void InitializeBuilding(MstBuilding mstBuilding, UserBuildingData userBuilding, MstContest mstContest, ElementBonus bonus)
	{
		InitializeBack(mstBuilding, mstContest);

		int value = mstBuilding.charm;
        if(userBuilding != null)
		{
			value += userBuilding.charm;
		}

		int charmUp = 0;
		if(mstContest.bonusElement1 == mstBuilding.element)
		{
			charmUp += bonus.toy;
		}
		charmText.text = value.ToString() + ((charmUp > 0) ? "+" + charmUp.ToString() : string.Empty);
	}

    public void InitializeBack(MstBuilding mstBuilding, MstContest mstContest)
	{
		iconImage.gameObject.SetActive(true);
        iconImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding);

		charmText.text = string.Empty;

		elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);
		elementImage.gameObject.SetActive(true);

        agreeObject.SetActive(mstContest.bonusElement1 == mstBuilding.element);
	}

    /// <summary>
    /// 玩具部分ボタンタップ
    /// </summary>
    public void ClickToy()
	{
		themeWindow.ClickToyNode();
	}

    /// <summary>
    /// 壁部分ボタンタップ
    /// </summary>
	public void ClickWall()
	{
		themeWindow.ClickWallNode();
	}

    /// <summary>
    /// 床部分ボタンタップ
    /// </summary>
	public void ClickFloor()
	{
		themeWindow.ClickFloorNode();
	}

	public void InitializeCat(MstCat mstCat, UserCatData userCat, MstContest mstContest, ElementBonus bonus)
	{
		iconImage.gameObject.SetActive(true);
        iconImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);

        // A size of 0 keeps the cat at full scale; any other size shrinks it to 0.75.
        catScaleObject.transform.SetLocalScale((userCat.size == 0 ) ? 1f : 0.75f);

		elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstCat.element1);
		elementImage.gameObject.SetActive(true);

		element2Image.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstCat.element2);
		element2Image.gameObject.SetActive(true);

		MstCatLevel mstCatLevel = MstData.GetMstCatLevelFromExp(userCat.stroke);

		// Each element is compared with its own bonus slot only, so element1 never earns the
		// second bonus. With cat1 2, cat2 3 and both matching, the suffix is "+5".
		agreeObject.SetActive((mstContest.bonusElement1 == mstCat.element1)||(mstContest.bonusElement2 == mstCat.element2));
		int charmUp = 0;
		if(mstContest.bonusElement1 == mstCat.element1)
		{
			charmUp += bonus.cat1;
		}

		if(mstContest.bonusElement2 == mstCat.element2)
		{
			charmUp += bonus.cat2;
		}

        UserDressData dress = null;
        dress = SaveData.Instance.GetDressDataFromCatData(userCat.catNo, userCat.identity);

        // The dress icon shows only when the saved dress is in use on this exact cat and the cat's
        // equipped effect names that dress; otherwise it is hidden.
        if ((dress != null) && (dress.CheckUseCatData(userCat)))
        {
            DressUpWindow.SetDressIcon(dress.itemNo, new Image[] { dressImage });
        }
        else
        {
            dressImage.gameObject.SetActive(false);
        }

        // Charm comes from the level found from the cat's stroke value, not from a stored charm.
        charmText.text = mstCatLevel.charm.ToString() + ((charmUp > 0) ? "+" + charmUp.ToString() : string.Empty);
	}

	public void ClickCat()
	{
		themeWindow.ClickCatNode();
	}
}
