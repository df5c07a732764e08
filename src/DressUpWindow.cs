/*
 * Drives a dress-up screen built from three windows: owned cat types, a detail view for one type,
 * and a swap window. Open lists the cat types the player owns. Choosing a type opens the detail
 * view, where picking an individual cat shows its current dress and picking a dress previews it
 * with unused/total counts. ClickEquip moves a free dress record onto the selected cat by writing
 * both sides of the link; if no copy is free, it opens the swap window, where ClickChangeExecute
 * takes the dress from another wearer. Each node list is pooled: nodes are reused or cloned from a
 * template, and surplus nodes are hidden.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DressUpWindow : MonoBehaviour
{
    /// <summary>
    /// Raised with each cat whose dress changed. A swap raises it twice: once for the cat giving up
    /// the dress and once for the cat receiving it.
    /// </summary>
    public Action<UserCatData> equipAction;

    [SerializeField, Header("ねこ一覧")]
    private Window catListWindow;
    [SerializeField]
    private CatTypeNode catTypeNodeBase;

    [SerializeField, Header("詳細")]
    private Window detailWindow;
    [SerializeField]
    private CatIdentityNode catIdentityNodeBase;
    [SerializeField]
    private Image selectCatImage;
    [SerializeField]
    private Image selectDressImage;
    [SerializeField]
    private GameObject selectCatScaleObject;
    [SerializeField]
    private Text dressPossesionText;

    private List<CatTypeNode> catTypeNodeList = new List<CatTypeNode>();
    private List<CatIdentityNode> catIdentityNodeList = new List<CatIdentityNode>();
    /// <summary>
    /// The current detail selection. ClickEquip needs both selectUserCat and selectMstDress to be
    /// set.
    /// </summary>
    private MstCat selectMstCat;
    private UserCatData selectUserCat;

    private MstDress selectMstDress;

    [SerializeField]
    private DressTypeNode dressNodeBase;

    [SerializeField, Header("交換")]
    private Window changeWindow;
    [SerializeField]
    private CatPutAwayNode putAwayNodeBase;

    private List<DressTypeNode> dressNodeList = new List<DressTypeNode>();
    /// <summary>
    /// The wearer picked in the swap window. It is cleared each time that window opens.
    /// </summary>
    private UserCatData putAwayCat;

    private List<CatPutAwayNode> putAwayNodeList = new List<CatPutAwayNode>();

    [SerializeField, Header("ヘルプ")]
    private HelpWindow helpWindow;

    public void Open()
    {
        List<MstCat> catList = MstData.CatList;

        int useCatNum = 0;

        // The template is shown only while nodes are cloned from it and hidden again at the end,
        // so it never appears as a list entry.
        catTypeNodeBase.gameObject.SetActive(true);

        // Only types with a possession count above zero take a node. useCatNum counts the filled
        // nodes, and the pool grows only when it runs out: three owned types with five pooled
        // nodes fills nodes 0-2 and hides nodes 3-4.
        for (int i = 0, count = catList.Count; i < count; ++i)
        {
            if (SaveData.Instance.GetCatPossesionNum(catList[i].id) == 0)
            {
                continue;
            }

            if (catTypeNodeList.Count <= useCatNum)
            {
                CatTypeNode create = GameObject.Instantiate<CatTypeNode>(catTypeNodeBase);
                create.transform.SetParent(catTypeNodeBase.transform.parent, false);
                create.clickAction = ClickTypeIcon;
                catTypeNodeList.Add(create);
            }

            catTypeNodeList[useCatNum].InitializeCoupling(catList[i]);
            catTypeNodeList[useCatNum].gameObject.SetActive(true);

            ++useCatNum;
        }

        for (int i = useCatNum, count = catTypeNodeList.Count; i < count; ++i)
        {
            catTypeNodeList[i].gameObject.SetActive(false);
        }

        catTypeNodeBase.gameObject.SetActive(false);

        helpWindow.CheckFirstOpenDetail(HelpWindow.DispPlace.DressUp);

        catListWindow.openFlag = true;
    }

    public void ClickTypeIcon(MstCat mstCat)
    {
        if (mstCat != null)
        {
            OpenDetail(mstCat);
        }
    }

    /// <summary>
    /// Clears the individual-cat selection, so the cat and dress images stay hidden and the counter
    /// shows "--/--" until ClickIdentityNode picks a cat. selectMstDress is not cleared here.
    /// </summary>
    private void OpenDetail(MstCat mstCat)
    {
        selectMstCat = mstCat;
        selectUserCat = null;

        CreateDressNode();

        Sprite catIcon = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);

        selectCatImage.sprite = catIcon;

        selectCatImage.gameObject.SetActive(false);
        selectDressImage.gameObject.SetActive(false);

        dressPossesionText.text = "--/--";

        CreateCatIdentityNode();
        UpdateIdentitySelect();

        detailWindow.openFlag = true;
    }

    private void CreateCatIdentityNode()
    {
        List<UserCatData> userCatList = SaveData.Instance.GetUserCatDataList(this.selectMstCat.id);

        Sprite catIcon = SpriteAtlasHolder.Instance.GetCatIcon(this.selectMstCat.id);

        catIdentityNodeBase.gameObject.SetActive(true);

        for (int i = 0, count = userCatList.Count; i < count; ++i)
        {
            if (catIdentityNodeList.Count <= i)
            {
                CatIdentityNode create = GameObject.Instantiate<CatIdentityNode>(catIdentityNodeBase);
                create.transform.SetParent(catIdentityNodeBase.transform.parent, false);
                create.clickAction = ClickIdentityNode;
                catIdentityNodeList.Add(create);
            }

            catIdentityNodeList[i].InitializeCoupling(selectMstCat, userCatList[i], catIcon);
            catIdentityNodeList[i].gameObject.SetActive(true);
        }

        for (int i = userCatList.Count, count = catIdentityNodeList.Count; i < count; ++i)
        {
            catIdentityNodeList[i].gameObject.SetActive(false);
        }

        catIdentityNodeBase.gameObject.SetActive(false);
    }

    public void ClickIdentityNode(MstCat mstCat, UserCatData userCat)
    {
        // Clicking the cat that is already selected changes nothing.
        if (this.selectUserCat == userCat)
        {
            return;
        }

        this.selectUserCat = userCat;

        selectCatImage.gameObject.SetActive(true);
        // Moves the image one unit left and back, leaving its position unchanged.
        selectCatImage.transform.AddLocalPositionX(-1);
        selectCatImage.transform.AddLocalPositionX(1);

        // Size 0 shows the cat at full scale; any other size shows it at 0.75.
        selectCatScaleObject.transform.SetLocalScale((userCat.size == 0) ? 1.0f : 0.75f);

        UserDressData useDress = SaveData.Instance.GetDressDataFromCatData(userCat.catNo, userCat.identity);

        // The dress found by cat number and identity counts only if CheckUseCatData accepts this
        // cat; otherwise no dress is shown and the preview is cleared.
        if (useDress != null && useDress.CheckUseCatData(userCat))
        {
            selectDressImage.gameObject.SetActive(true);
            selectDressImage.sprite = SpriteAtlasHolder.Instance.GetDressIcon(MstData.GetMstDress(useDress.itemNo));

            selectDressImage.transform.AddLocalPositionX(-1);
            selectDressImage.transform.AddLocalPositionX(1);

            this.selectMstDress = MstData.GetMstDress(useDress.itemNo);

            int total = SaveData.Instance.GetDressPossesionNum(useDress.itemNo);
            // Unused copies are the owned copies minus those flagged UseFlag.Get, so three owned
            // with two worn shows "1/3".
            int unused = total - SaveData.Instance.GetDressNum(useDress.itemNo, UseFlag.Get);

            dressPossesionText.text = unused.ToString() + "/" + total;
        }
        else
        {
            selectDressImage.gameObject.SetActive(false);
            this.selectMstDress = null;
            dressPossesionText.text = "--/--";
        }

        UpdateIdentitySelect();
    }

    private void UpdateIdentitySelect()
    {
        for (int i = 0, count = catIdentityNodeList.Count; i < count; ++i)
        {
            // Marks only the node whose master cat and user cat both match the current selection.
            catIdentityNodeList[i].SetSelect(this.selectMstCat == catIdentityNodeList[i].mstCat && this.selectUserCat == catIdentityNodeList[i].userCat);
        }
    }

    /// <summary>
    /// Builds one node per master dress, owned or not. ClickDressNode ignores clicks on dresses
    /// with no owned copies.
    /// </summary>
    private void CreateDressNode()
    {
        List<MstDress> dressList = MstData.DressList;

        dressNodeBase.gameObject.SetActive(true);

        for (int i = 0, count = dressList.Count; i < count; ++i)
        {
            if (dressNodeList.Count <= i)
            {
                DressTypeNode create = GameObject.Instantiate<DressTypeNode>(dressNodeBase);
                create.transform.SetParent(dressNodeBase.transform.parent, false);
                create.clickAction = ClickDressNode;
                dressNodeList.Add(create);
            }

            dressNodeList[i].gameObject.SetActive(true);
            dressNodeList[i].Initialize(dressList[i]);
        }

        for (int i = dressList.Count, count = dressNodeList.Count; i < count; ++i)
        {
            dressNodeList[i].gameObject.SetActive(false);
        }

        dressNodeBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignores dresses with no owned copies and does nothing until an individual cat is selected.
    /// Otherwise it previews the dress and its unused/total count. Equip, remove and swap also call
    /// it to refresh the counter.
    /// </summary>
    private void ClickDressNode(MstDress mstDress)
    {
        int possesionNum = SaveData.Instance.GetDressPossesionNum(mstDress.id);

        if (possesionNum == 0)
        {
            return;
        }

        if (selectUserCat == null)
        {
            return;
        }

        this.selectMstDress = mstDress;

        selectDressImage.gameObject.SetActive(true);
        selectDressImage.transform.AddLocalPositionX(-1);
        selectDressImage.transform.AddLocalPositionX(1);

        selectDressImage.sprite = SpriteAtlasHolder.Instance.GetDressIcon(this.selectMstDress);

        int unused = possesionNum - SaveData.Instance.GetDressNum(selectMstDress.id, UseFlag.Get);

        dressPossesionText.text = unused.ToString() + "/" + possesionNum;
    }

    public void ClickEquip()
    {
        if (selectMstDress == null || selectUserCat == null)
        {
            return;
        }

        // A cat whose effectId already equals the chosen dress id is left as it is.
        if (this.selectUserCat.effectId == this.selectMstDress.id)
        {
            return;
        }

        UserDressData useDress = SaveData.Instance.GetDressDataFromCatData(this.selectUserCat.catNo, this.selectUserCat.identity);

        // Any dress the cat currently wears is removed first, which frees that record.
        if (useDress != null && useDress.CheckUseCatData(selectUserCat))
        {
            ClickRemove();
        }

        UserDressData unusedDress = SaveData.Instance.GetUnusedDressData(this.selectMstDress.id);

        // When no copy is unused, the swap window opens. Because removal has already run, a cat
        // that wore another dress stays undressed while that window is open.
        if (unusedDress == null)
        {
            OpenChange(this.selectMstDress);
            return;
        }

        // Both sides of the link are written together: the cat's effect fields and the dress's cat
        // fields and flag. ClickRemove clears the same fields.
        this.selectUserCat.effectId = unusedDress.itemNo;
        this.selectUserCat.effectIdentity = unusedDress.identity;
        unusedDress.catNo = this.selectUserCat.catNo;
        unusedDress.catIdentity = this.selectUserCat.identity;
        unusedDress.useFlag = (int)UseFlag.Get;

        // Rebuilds the identity nodes to show the new state, then refreshes the dress counter.
        CreateCatIdentityNode();
        UpdateIdentitySelect();
        ClickDressNode(this.selectMstDress);

        if (equipAction != null)
        {
            equipAction(this.selectUserCat);
        }
    }

    public void ClickRemove()
    {
        if (selectUserCat == null)
        {
            return;
        }

        UserDressData useDress = SaveData.Instance.GetDressDataFromCatData(this.selectUserCat.catNo, this.selectUserCat.identity);

        // Does nothing unless CheckUseCatData confirms that the cat is wearing the found dress.
        if (useDress == null || useDress.CheckUseCatData(selectUserCat) == false)
        {
            return;
        }

        this.selectUserCat.effectId = 0;
        this.selectUserCat.effectIdentity = 0;
        useDress.catNo = 0;
        useDress.catIdentity = 0;
        useDress.useFlag = (int)UseFlag.Unused;

        CreateCatIdentityNode();
        UpdateIdentitySelect();

        // The counter is refreshed only when the removed dress is the one being previewed;
        // otherwise the counts on screen do not change.
        if (this.selectMstDress != null && useDress.itemNo == this.selectMstDress.id)
        {
            ClickDressNode(this.selectMstDress);
        }

        if (equipAction != null)
        {
            equipAction(this.selectUserCat);
        }
    }

    /// <summary>
    /// Shows the icon of dress itemNo on every given image. All of them are hidden when itemNo is
    /// zero or less, the master lookup fails, or no sprite is returned.
    /// </summary>
    public static void SetDressIcon(int itemNo, params Image[] images)
    {
        Sprite sprite = null;
        if (itemNo > 0)
        {
            MstDress mstDress = MstData.GetMstDress(itemNo);
            if (mstDress != null)
            {
                sprite = SpriteAtlasHolder.Instance.GetDressIcon(mstDress);
            }
        }
        if (sprite != null)
        {
            for (int i = 0, count = images.Length; i < count; ++i)
            {
                images[i].gameObject.SetActive(true);
                images[i].transform.AddLocalPositionX(1);
                images[i].transform.AddLocalPositionX(-1);
                images[i].sprite = sprite;
            }
        }
        else
        {
            for (int i = 0, count = images.Length; i < count; ++i)
            {
                images[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lists each cat currently wearing this dress as a swap candidate. The earlier pick is
    /// cleared, so ClickChangeExecute does nothing until a candidate is chosen.
    /// </summary>
    private void OpenChange(MstDress mstDress)
    {
        this.putAwayCat = null;

        List<UserCatData> wearCatList = SaveData.Instance.GetUserCatDataFromEffectId(mstDress.id);

        this.putAwayNodeBase.gameObject.SetActive(true);

        for (int i = 0, count = wearCatList.Count; i < count; ++i)
        {
            if (putAwayNodeList.Count <= i)
            {
                CatPutAwayNode create = GameObject.Instantiate<CatPutAwayNode>(putAwayNodeBase);
                create.transform.SetParent(putAwayNodeBase.transform.parent, false);
                create.clickAction = ClickPutAwayNode;
                putAwayNodeList.Add(create);
            }

            putAwayNodeList[i].Initialize(wearCatList[i], false);

            putAwayNodeList[i].gameObject.SetActive(true);
        }

        for (int i = wearCatList.Count, count = putAwayNodeList.Count; i < count; ++i)
        {
            putAwayNodeList[i].gameObject.SetActive(false);
        }

        this.putAwayNodeBase.gameObject.SetActive(false);

        changeWindow.openFlag = true;
    }

    private void ClickPutAwayNode(UserCatData userCat)
    {
        this.putAwayCat = userCat;

        for (int i = 0, count = putAwayNodeList.Count; i < count; ++i)
        {
            // Highlights only the node of the clicked candidate.
            putAwayNodeList[i].SetSelect(putAwayNodeList[i].userCat == userCat);
        }
    }

    /// <summary>
    /// Moves the same dress record from putAwayCat to selectUserCat, raises equipAction for each of
    /// them, then closes the swap window.
    /// </summary>
    public void ClickChangeExecute()
    {
        if (this.putAwayCat == null)
        {
            return;
        }

        UserDressData wearDress = SaveData.Instance.GetDressDataFromCatData(this.putAwayCat.catNo, this.putAwayCat.identity);

        // If the dress is no longer confirmed on putAwayCat, nothing changes and the window stays
        // open.
        if (wearDress == null || wearDress.CheckUseCatData(this.putAwayCat) == false)
        {
            return;
        }

        this.putAwayCat.effectId = 0;
        this.putAwayCat.effectIdentity = 0;

        if (equipAction != null)
        {
            equipAction(this.putAwayCat);
        }

        // The dress record's cat fields are overwritten directly, so only the old wearer's effect
        // fields are cleared beforehand.
        this.selectUserCat.effectId = wearDress.itemNo;
        this.selectUserCat.effectIdentity = wearDress.identity;
        wearDress.catNo = this.selectUserCat.catNo;
        wearDress.catIdentity = this.selectUserCat.identity;
        wearDress.useFlag = (int)UseFlag.Get;

        CreateCatIdentityNode();
        UpdateIdentitySelect();
        // Uses selectMstDress, which was set before ClickEquip opened this window.
        ClickDressNode(this.selectMstDress);

        if (equipAction != null)
        {
            equipAction(this.selectUserCat);
        }

        changeWindow.openFlag = false;
    }

    public void OpenHelp()
    {
        helpWindow.OpenDetail(HelpWindow.DispPlace.DressUp);
    }
}
