/*
 * Lets the player give up one cat of a kind that holds too many, in exchange for one diamond.
 * Initialize scans every cat kind and, for the first kind whose owned count exceeds
 * MstData.CatTypeCapacityMax, stores its last entry and reports success so the window can open
 * with it. Open lists every owned cat of that kind as nodes, ClickNode marks one, ClickSelect
 * shows a confirmation, and ClickExecute removes the chosen cat and adds the diamond. When the
 * window opened by itself, ClickExecute also calls Next once the list window has closed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CatSaleWindow : AutoOpenWindow
{
    /// <summary>
    /// Cat found by Initialize; it stays non-null only while an automatic opening is in progress.
    /// </summary>
    UserCatData autoData = null;

    /// <summary>
    /// True in the House scene; together with useFlag it decides whether placementFunc runs before
    /// the cat is removed.
    /// </summary>
    bool isHouse = false;

    [SerializeField]
    private Window listWindow;
    [SerializeField]
    private UnityEngine.UI.Text salePriceText;
    [SerializeField]
    private CatPutAwayNode nodeBase;

    private UserCatData newCat;
    private UserCatData userCat;

    [SerializeField]
    private Window confirmWindow;
    [SerializeField]
    private CatPutAwayNode confirmNode;

    public Func<MstCat, UserCatData, bool> placementFunc;
    public UnityEngine.Events.UnityEvent finishAction;

    /// <summary>
    /// Node copies grown on demand by Open and reused on later openings; any beyond the current
    /// count are hidden.
    /// </summary>
    private List<CatPutAwayNode> nodeList = new List<CatPutAwayNode>();

    public override void Initialize()
    {
        List<MstCat> list = MstData.CatList;
        // isReady is set before the scan, so loading counts as finished whether or not a cat is
        // found.
        isReady = true;
        for (int i = 0, ieCnt = list.Count; i < ieCnt; i++)
        {
            List<UserCatData> catList = SaveData.Instance.GetUserCatDataFromCatNo(list[i].id);
            if (catList.Count > MstData.CatTypeCapacityMax)
            {
                // The last cat of the over-full kind becomes the one shown as new in Open.
                autoData = catList[catList.Count - 1];
                isLoadSuccess = true;
                return;
            }
        }
        isLoadSuccess = false;
    }

    protected override void OpenWindow()
    {
        Open(autoData);
    }

    void Start()
    {
        isHouse = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "House" ? true : false;
    }

    public void Open(UserCatData newCat)
    {
        this.newCat = newCat;
        List<UserCatData> catList = SaveData.Instance.GetUserCatDataFromCatNo(newCat.catNo);

        nodeBase.gameObject.SetActive(true);
        // The price shown is fixed at one, matching the single diamond ClickExecute adds.
        salePriceText.text = "+" + 1.ToString();
        // Clears any earlier pick, so Select and Execute do nothing until a node is clicked.
        userCat = null;
        for (int i = 0, iCnt = catList.Count; i < iCnt; i++)
        {
            if (nodeList.Count <= i)
            {
                CatPutAwayNode node = Instantiate(nodeBase);
                // Passing false keeps the template's local layout values, so each copy sits in the
                // same parent like the template.
                node.transform.SetParent(nodeBase.transform.parent, false);
                node.clickAction = ClickNode;

                nodeList.Add(node);
            }

            // The second argument flags the node holding the cat that triggered this window.
            nodeList[i].Initialize(catList[i], catList[i].identity == newCat.identity);
            nodeList[i].gameObject.SetActive(true);
        }

        for (int i = catList.Count, iCnt = nodeList.Count; i < iCnt; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        // The template is active only while it is being copied, so it never shows as a list entry.
        nodeBase.gameObject.SetActive(false);

        listWindow.openFlag = true;
    }

    public void ClickNode(UserCatData userCat)
    {
        this.userCat = userCat;
        for (int i = 0, iCnt = nodeList.Count; i < iCnt; i++)
        {
            if (!nodeList[i].gameObject.activeSelf)
                continue;

            // Compared by reference, so only the exact data object the node passed back is
            // selected.
            if (nodeList[i].userCat == userCat)
                nodeList[i].SetSelect(true);
            else
                nodeList[i].SetSelect(false);
        }
    }

    public void ClickSelect()
    {
        if (userCat == null)
            return;

        confirmNode.Initialize(userCat, userCat.identity == newCat.identity);
        confirmWindow.openFlag = true;
    }

    public void ClickExecute()
    {
        if (userCat == null)
            return;

        // placementFunc runs for useFlag 0 in House or useFlag 1 elsewhere, and its result is
        // ignored.
        if ((userCat.useFlag == 0 && isHouse) || (userCat.useFlag == 1 && !isHouse))
        {
            if (placementFunc != null)
            {
                MstCat cat = MstData.GetMstCat(userCat.catNo);
                placementFunc(cat, userCat);
            }
        }
        SaveData.Instance.RelinquishCat(userCat);
        SaveData.Instance.diamond++;

        // finishAction fires only when the cat given up is not the new one.
        if (finishAction != null && userCat.identity != newCat.identity)
            finishAction.Invoke();

        if (autoData != null)
        {
            autoData = null;
            // Next is queued on the list window's close event so it runs after closing finishes;
            // autoData is cleared first so this happens once per automatic opening.
            listWindow.closeCompleteEvent.AddListener(()=>Next());
        }
        listWindow.openFlag = false;
        confirmWindow.openFlag = false;
    }
}
