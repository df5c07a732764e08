/*
 * One building cell in a storage list that shows its sprite, total charm, a placement or
 * contest-selection icon and a favorite mark, and passes clicks to the StorageWindow. Press flips
 * the favorite flag on the user data and calls Initialize again with the current sprite to redraw
 * the cell.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingIdentityNode : MonoBehaviour
{
    [SerializeField]
    StorageWindow inventoryWindow;

    [SerializeField]
    Image buildingImage;
    [SerializeField]
    Text charmText;
    [SerializeField]
    Image putObject;
    [SerializeField]
    GameObject favoriteObject;

    MstBuilding mstBuilding;
    UserBuildingData userBuilding;
    bool isContest;

    public void Initialize(MstBuilding mstBuilding, UserBuildingData userBuilding, Sprite sp, bool isContest)
    {
        this.mstBuilding = mstBuilding;
        this.userBuilding = userBuilding;
        this.isContest = isContest;

        buildingImage.sprite = sp;
        // The charm shown is master charm plus user charm; for example, 10 and 5 show 15.
        charmText.text = (mstBuilding.charm + userBuilding.charm).ToString();

        if (!isContest)
        {
            // Only useFlag values 0 and 1 get an icon, named by adding one to the flag, so 0 gives
            // put_icon_1 and 1 gives put_icon_2.
            putObject.gameObject.SetActive(userBuilding.useFlag == 0 || userBuilding.useFlag == 1);

            if (putObject.gameObject.activeSelf)
            {
                putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("put_icon_" + (userBuilding.useFlag + 1).ToString());
            }
        }
        else
        {
            // In contest mode the icon marks buildings that the contest theme window reports as
            // selected.
            putObject.gameObject.SetActive(inventoryWindow.contestThemeWindow.IsSelectBuilding(mstBuilding, userBuilding));

            if (putObject.gameObject.activeSelf)
            {
                putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite("check_1");
            }
        }
        favoriteObject.SetActive(userBuilding.favorite == 1);
    }

    public void Click()
    {
        inventoryWindow.ClickIdentityNode(mstBuilding, userBuilding);
    }

    public void Press()
    {
        userBuilding.favorite = userBuilding.favorite == 1 ? 0 : 1;
        Initialize(mstBuilding, userBuilding, buildingImage.sprite, isContest);
    }
}
