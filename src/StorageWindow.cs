using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 在庫ウインドウ.
/// The owned toys, furniture and interiors (walls and floors), one node per copy.
/// Tapping a stored copy takes it out: a toy or piece of furniture is held by the finger to be
/// placed by dragging, a wall or floor is tried on (SelectBack). StationaryMove and SelectBack
/// open this window again when that is done. In a contest stage any copy not yet picked can be
/// taken out for the theme, and no saved data changes.
/// </summary>
public class StorageWindow : MonoBehaviour
{
    [SerializeField]
    private Window window;
    [SerializeField]
    private StorageNode nodeBase;
    [SerializeField]
    private CreateFurniture createFurniture;

    /// <summary>
    /// Shown instead of taking a piece out when the room already holds as many toys and furniture
    /// as its capacity.
    /// </summary>
    [SerializeField]
    private Window limitWindow;

    [SerializeField, Header("コンテスト")]
    private bool isContest;
    public ContestStageThemeWindow contestThemeWindow;

    private List<StorageNode> nodeList = new List<StorageNode>();

    public void Open()
    {
        CreateNode();
        window.openFlag = true;
    }

    public void Close()
    {
        window.openFlag = false;
    }

    /// <summary>
    /// Every copy not thrown away, in the saved order. The node list is reused and extra nodes
    /// hidden.
    /// </summary>
    private void CreateNode()
    {
        List<UserBuildingData> list = SaveData.Instance.UserBuilding.data;
        int num = 0;
        nodeBase.gameObject.SetActive(true);
        for (int i = 0, iMax = list.Count; i < iMax; i++)
        {
            MstBuilding mstBuilding = MstData.GetMstBuilding(list[i].itemNo);
            if (list[i].useFlag == (int)UseFlag.Relinquish || mstBuilding == null)
            {
                continue;
            }
            if (nodeList.Count <= num)
            {
                StorageNode node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }
            nodeList[num].Initialize(mstBuilding, SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding), list[i], false, isContest);
            nodeList[num].gameObject.SetActive(true);
            num++;
        }
        for (int i = num, iMax = nodeList.Count; i < iMax; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Outside a contest only stored copies are taken out (a placed piece is put away from the
    /// room); in a contest a wall or floor can always be tried on, other copies once.
    /// </summary>
    public void ClickIdentityNode(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        bool isBack = mstBuilding.category == (int)BuildingCategory.Unique;
        if (isContest ? !isBack && contestThemeWindow.IsSelectBuilding(mstBuilding, userBuilding) : userBuilding.useFlag != (int)UseFlag.Unused)
        {
            return;
        }

        if (!isContest && !isBack && GetPlacedNum() >= GetCapacity())
        {
            limitWindow.openFlag = true;
            return;
        }

        window.openFlag = false;
        if (isBack)
        {
            createFurniture.SetBack(mstBuilding);
        }
        else
        {
            createFurniture.Create(mstBuilding, userBuilding, false);
        }
    }

    /// <summary>
    /// Toys and furniture (not walls and floors) placed in this scene's room.
    /// </summary>
    private int GetPlacedNum()
    {
        UseFlag useFlag = GetUseFlag();
        return SaveData.Instance.UserBuilding.data.FindAll(b => b.useFlag == (int)useFlag && MstData.GetMstBuilding(b.itemNo) != null && MstData.GetMstBuilding(b.itemNo).category < (int)BuildingCategory.Unique).Count;
    }

    private int GetCapacity()
    {
        return GetUseFlag() == UseFlag.House ? SaveData.Instance.furnitureCapacityHouse : SaveData.Instance.furnitureCapacityStudio;
    }

    private UseFlag GetUseFlag()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "House" ? UseFlag.House : UseFlag.Studio;
    }
}
