using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The theme of a contest stage: the cats, toys, wall and floor picked for the photo, one node
/// each. Cats are picked in the cat list (CatVisualDictionaryWindow) and walk in the room; the
/// rest are taken out of the storage window and placed by CreateFurniture, which reports here.
/// Nothing picked changes the saved data.
/// </summary>
public class ContestStageThemeWindow : Window
{
    [SerializeField]
    private ContestStageNode[] catNodes;
    [SerializeField]
    private ContestStageNode[] toyNodes;
    [SerializeField]
    private ContestStageNode wallNode;
    [SerializeField]
    private ContestStageNode floorNode;
    [SerializeField]
    private CatVisualDictionaryWindow catVisualDictionaryWindow;
    [SerializeField]
    private StorageWindow storageWindow;
    [SerializeField]
    private CatManager catBase;

    public MstContest mstContest;
    /// <summary>
    /// At most mstContest.cat cats.
    /// </summary>
    public List<UserCatData> selectCatList = new List<UserCatData>();
    public List<UserBuildingData> selectBuildingList = new List<UserBuildingData>();
    public MstBuilding selectWall;
    public MstBuilding selectFloor;

    private ElementBonus elementBonus;
    private List<CatManager> catList = new List<CatManager>();

    public void Initialize(MstContest mstContest)
    {
        this.mstContest = mstContest;
        elementBonus = MstData.GetElementBonus(mstContest.category);
        selectCatList.Clear();
        selectBuildingList.Clear();
        selectWall = null;
        selectFloor = null;
        catBase.gameObject.SetActive(false);
        catVisualDictionaryWindow.placementFunc = SelectCat;
        UpdateNode();
        openFlag = true;
    }

    /// <summary>
    /// One node per cat and toy the theme asks for, empty until picked.
    /// </summary>
    private void UpdateNode()
    {
        for (int i = 0, iMax = catNodes.Length; i < iMax; i++)
        {
            catNodes[i].gameObject.SetActive(i < mstContest.cat);
            if (i < selectCatList.Count)
            {
                catNodes[i].InitializeCat(MstData.GetMstCat(selectCatList[i].catNo), selectCatList[i], mstContest, elementBonus);
            }
            else
            {
                catNodes[i].Initialize();
            }
        }
        for (int i = 0, iMax = toyNodes.Length; i < iMax; i++)
        {
            toyNodes[i].gameObject.SetActive(i < mstContest.building);
            if (i < selectBuildingList.Count)
            {
                toyNodes[i].InitializeBuilding(MstData.GetMstBuilding(selectBuildingList[i].itemNo), selectBuildingList[i], mstContest, elementBonus);
            }
            else
            {
                toyNodes[i].Initialize();
            }
        }
        UpdateBackNode(wallNode, selectWall);
        UpdateBackNode(floorNode, selectFloor);
    }

    private void UpdateBackNode(ContestStageNode node, MstBuilding mstBuilding)
    {
        if (mstBuilding != null)
        {
            node.InitializeBack(mstBuilding, mstContest);
        }
        else
        {
            node.Initialize();
        }
    }

    public void ClickCatNode()
    {
        catVisualDictionaryWindow.OpenAllList(false);
    }

    public void ClickToyNode()
    {
        storageWindow.Open();
    }

    public void ClickWallNode()
    {
        storageWindow.Open();
    }

    public void ClickFloorNode()
    {
        storageWindow.Open();
    }

    #region 猫

    public bool IsSelectCat(MstCat mstCat, UserCatData userCat)
    {
        return selectCatList.Contains(userCat);
    }

    /// <summary>
    /// Picked cats of one kind (catNo).
    /// </summary>
    public int GetSelectCatNum(int catNo)
    {
        int num = 0;
        for (int i = 0, iMax = selectCatList.Count; i < iMax; i++)
        {
            if (selectCatList[i].catNo == catNo)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// The cat list's placement: a picked cat is taken off the stage, another one walks in while
    /// the theme has room. False when it is full.
    /// </summary>
    private bool SelectCat(MstCat mstCat, UserCatData userCat)
    {
        if (IsSelectCat(mstCat, userCat))
        {
            selectCatList.Remove(userCat);
            for (int i = 0, iMax = catList.Count; i < iMax; i++)
            {
                if (catList[i].gameObject.activeSelf && catList[i].userCat == userCat)
                {
                    catList[i].gameObject.SetActive(false);
                }
            }
            UpdateNode();
            return true;
        }
        if (selectCatList.Count >= mstContest.cat)
        {
            return false;
        }

        selectCatList.Add(userCat);
        CatManager cat = catList.Find(c => !c.gameObject.activeSelf);
        if (cat == null)
        {
            // The template is active while it is copied, so the copy starts as a live cat.
            catBase.gameObject.SetActive(true);
            cat = Instantiate(catBase);
            cat.transform.SetParent(catBase.transform.parent, false);
            cat.catManagerList = catList;
            catList.Add(cat);
            catBase.gameObject.SetActive(false);
        }
        cat.Initialize(userCat);
        // The same floor area as the House: x from -200 to 200, y from -300 to 50.
        cat.transform.SetLocalPosition(new Vector3(Random.Range(-200f, 200f), Random.Range(-300f, 50f)));
        cat.gameObject.SetActive(true);
        UpdateNode();
        return true;
    }

    #endregion

    #region 家具

    public bool IsSelectBuilding(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        return selectBuildingList.Contains(userBuilding);
    }

    public void AddSelectBuilding(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        if (!selectBuildingList.Contains(userBuilding))
        {
            selectBuildingList.Add(userBuilding);
        }
        UpdateNode();
    }

    public void RemoveSelectBuilding(MstBuilding mstBuilding, UserBuildingData userBuilding)
    {
        selectBuildingList.Remove(userBuilding);
        UpdateNode();
    }

    public void ClearSelectBuilding()
    {
        selectBuildingList.Clear();
        UpdateNode();
    }

    /// <summary>
    /// The wall (type 1) or floor (type 2) in the room; null when it went back to the scene's own.
    /// </summary>
    public void UpdateBack(MstBuilding mstBuilding, int type)
    {
        if (type == 1)
        {
            selectWall = mstBuilding;
        }
        else if (type == 2)
        {
            selectFloor = mstBuilding;
        }
        UpdateNode();
    }

    #endregion
}
