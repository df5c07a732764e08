/*
 * Finds event point rewards the player has reached but not claimed, lists their items, and claims
 * them all in one request. Initialize caches the event data in EventManager; CheckReward reads
 * that cache to fill pooled rows and open the window; SuccessReceiveReward grants the items.
 * Over-cap items are flagged when listed and swapped for coins or diamonds when granted, using
 * simulated possession counts.
 */
using JALNEDOR;
using JALNEDOR.Json;
using JALNEDOR.Loader;
using JALNEDOR.Web;
using System.Collections.Generic;
using UnityEngine;

public class EventPointRewardWindow : AutoOpenWindow
{
    [Header("イベント報酬")]
    [SerializeField]
    private Window rewardWindow;

    [SerializeField]
    private EventPointRewardGetNode rewardNodeBase;

    [SerializeField]
    private GameObject convertObject;

    [SerializeField]
    private ConvertWindow convertWindow;

    /// <summary>
    /// Run after the reward or convert window finishes closing; replaced on every CheckReward call.
    /// </summary>
    private System.Action allCloseAction;

    private List<EventPointRewardGetNode> rewardNodeList = new List<EventPointRewardGetNode>();
    /// <summary>
    /// Rewards shown by the last CheckReward; the claim request and the granting both read it.
    /// </summary>
    private List<MstEventRewardDto> unReceivedList = new List<MstEventRewardDto>();

    private bool isAutoOpen;

    public override void Initialize()
    {
        var url = Url.Event("GetEvent");
        new JsonController<EventJson>(url, (result) =>
        {
            // isReady is set before any early return so the waiting AutoOpen coroutine resumes; an
            // early return leaves isLoadSuccess unchanged.
            isReady = true;
            if (result == null || result.mstEvent == null || result.mstEvent.need_ver > 23) { return; }
            if (result.GetValue((int)EventManager.MasterType.Event) == (int)EventManager.EventPhaseKind.NoOpen)
            {
                return;
            }
            EventManager.SetEventJson(result);
            var eventRewardList = result.GetEventRewardList((int)EventRewardManager.EventRewardType.Point);
            for (int i = 0, iMax = eventRewardList.Count; i < iMax; i++)
            {
                // Same test as CheckReward: threshold at or below the player's points and not yet
                // received, e.g. 300 points qualifies an unclaimed 250 reward but not a 400 one.
                if (eventRewardList[i].value <= result.userEvent.point && result.userEvent.CheckReceiveInfo(eventRewardList[i].id) == (int)EventRewardManager.ReceiveType.NotReceive)
                {
                    isLoadSuccess = true;
                    break;
                }
            }
        }, () =>
        {
            isReady = true;
            isLoadSuccess = false;
        }, "generate_id", MainManager.User.GenerateId, "os", (int)OperatingSystemKind.Android);
    }

    protected override void OpenWindow()
    {
        isAutoOpen = true;
        CheckReward();
    }

    /// <summary>
    /// Returns false without opening when there is no cached event data or no reached, unclaimed
    /// reward; otherwise fills the rows and opens the window.
    /// </summary>
    public bool CheckReward(System.Action allCloseAction = null)
    {
        if (EventManager.Json == null) { return false; }
        this.allCloseAction = allCloseAction;
        var json = EventManager.Json;
        unReceivedList.Clear();
        var eventRewardList = json.GetEventRewardList((int)EventRewardManager.EventRewardType.Point);
        for (int i = 0, iMax = eventRewardList.Count; i < iMax; i++)
        {
            if (eventRewardList[i].value <= json.userEvent.point && json.userEvent.CheckReceiveInfo(eventRewardList[i].id) == (int)EventRewardManager.ReceiveType.NotReceive)
            {
                unReceivedList.Add(eventRewardList[i]);
            }
        }
        if (unReceivedList.Count == 0)
        {
            return false;
        }
        // All items of all rewards are gathered first so the possession list covers every capped
        // item before any cap check.
        var allList = new List<BuyManager.Item>();
        for (int j = 0, jMax = unReceivedList.Count; j < jMax; j++)
        {
            allList.AddRange(BuyManager.Item.CreateList(unReceivedList[j].data, ','));
        }
        var possesionList = CreatePossesionList(allList);
        convertObject.SetActive(false);
        int index = 0;
        rewardNodeBase.gameObject.SetActive(true);
        for (int i = 0, iMax = unReceivedList.Count; i < iMax; i++)
        {
            var itemList = BuyManager.Item.CreateList(unReceivedList[i].data, ',');
            // possesionList is shared across rewards, so earlier rewards' items count toward later
            // caps; in this mode the check stops at the first over-cap item.
            if (CheckUpperLimit(itemList, possesionList, false))
            {
                convertObject.SetActive(true);
            }
            for (int j = 0, jMax = itemList.Count; j < jMax; j++)
            {
                // Rows are pooled by a running index across all rewards, e.g. rewards with 2 and 3
                // items use rows 0 to 4, each labelled with its reward's threshold.
                if (rewardNodeList.Count <= index)
                {
                    var newNode = Instantiate(rewardNodeBase);
                    newNode.transform.SetParent(rewardNodeBase.transform.parent, false);
                    rewardNodeList.Add(newNode);
                }
                rewardNodeList[index].InitializePoint(unReceivedList[i].value, itemList[j]);
                rewardNodeList[index].gameObject.SetActive(true);
                index++;
            }
        }
        for (int i = index, iMax = rewardNodeList.Count; i < iMax; i++)
        {
            rewardNodeList[i].gameObject.SetActive(false);
        }
        rewardNodeBase.gameObject.SetActive(false);
        rewardWindow.openFlag = true;
        return true;
    }

    /// <summary>
    /// Compares each capped item with the simulated counts: Unique buildings, other buildings, cats
    /// and dresses each have their own cap. In non-convert mode the first item at its cap returns
    /// true; in convert mode it is replaced in itemList with coins or diamonds and recorded in
    /// beforeList and afterList. Items under the cap add their volume to the count.
    /// </summary>
    private bool CheckUpperLimit(List<BuyManager.Item> itemList, List<BuyManager.Item> possesionList, bool convert,
        List<BuyManager.Item> beforeList = null, List<BuyManager.Item> afterList = null)
    {
        bool change = false;
        for (int j = 0, jMax = itemList.Count; j < jMax; j++)
        {
            var possesionItem = GetItem(possesionList, itemList[j]);
            // Only Building, Cat and Dress items are in the possession list, so anything else has
            // no cap here.
            if (possesionItem == null) { continue; }
            switch (itemList[j].itemCategory)
            {
                case BuyManager.Category.Building:
                    var nums = 0;
                    var building = MstData.GetMstBuilding(itemList[j].itemId);
                    if (building.category == (int)BuildingCategory.Unique)
                    {
                        nums = MstData.MaxPossesionWallAndFloor;
                    }
                    else
                    {
                        nums = MstData.MaxPossesionBuilding;
                    }
                    // The test uses the count before this item, e.g. owning 9 under a cap of 10
                    // lets a reward of 3 through and raises the count to 12, while a later copy is
                    // converted.
                    if (possesionItem != null && possesionItem.itemVolume >= nums)
                    {
                        if (!convert)
                        {
                            return true;
                        }
                        change = true;
                        if (beforeList != null) { beforeList.Add(itemList[j]); }
                        itemList[j] = new BuyManager.Item(BuyManager.Category.PadPoint, (int)PadPointKind.Coin, MstData.GetConvertPadPoint(itemList[j].itemId));
                        if (afterList != null) { afterList.Add(itemList[j]); }
                    }
                    else
                    {
                        // Adding the volume makes later copies of the same item, in this or a
                        // later reward, see the raised count.
                        AddItemList(possesionList, itemList[j], true);
                    }
                    break;
                case BuyManager.Category.Cat:
                    if (possesionItem != null && possesionItem.itemVolume >= MstData.CatTypeCapacityMax)
                    {
                        if (!convert)
                        {
                            return true;
                        }
                        change = true;
                        if (beforeList != null) { beforeList.Add(itemList[j]); }
                        // Every over-cap cat becomes the same fixed diamond amount, regardless of
                        // its volume.
                        itemList[j] = new BuyManager.Item(BuyManager.Category.Diamond, (int)DiamondKind.Normal, MstData.CatConvertDiamond);
                        if (afterList != null) { afterList.Add(itemList[j]); }
                    }
                    else
                    {
                        AddItemList(possesionList, itemList[j], true);
                    }
                    break;
                case BuyManager.Category.Dress:
                    if (possesionItem != null && possesionItem.itemVolume >= MstData.DressTypeCapacityMax)
                    {
                        if (!convert)
                        {
                            return true;
                        }
                        change = true;
                        if (beforeList != null) { beforeList.Add(itemList[j]); }
                        itemList[j] = new BuyManager.Item(BuyManager.Category.PadPoint, (int)PadPointKind.Coin, MstData.DressUpConvertPoint);
                        if (afterList != null) { afterList.Add(itemList[j]); }
                    }
                    else
                    {
                        AddItemList(possesionList, itemList[j], true);
                    }
                    break;
            }
        }
        return change;
    }

    /// <summary>
    /// Builds one entry per distinct capped item holding the player's current owned count;
    /// duplicates are not summed, since they share one holding.
    /// </summary>
    private List<BuyManager.Item> CreatePossesionList(List<BuyManager.Item> itemList)
    {
        var possesionList = new List<BuyManager.Item>();
        for (int i = 0, iMax = itemList.Count; i < iMax; i++)
        {
            switch (itemList[i].itemCategory)
            {
                case BuyManager.Category.Building:
                case BuyManager.Category.Cat:
                case BuyManager.Category.Dress:
                    var item = new BuyManager.Item(itemList[i].itemCategory, itemList[i].itemId, BuyManager.GetPossesionNum(itemList[i]));
                    AddItemList(possesionList, item, false);
                    break;
            }
        }
        return possesionList;
    }

    /// <summary>
    /// Adds a new copy when the item is absent, so later increments don't touch the caller's item;
    /// when present, adds the volume only if addVolume is set.
    /// </summary>
    private void AddItemList(List<BuyManager.Item> itemList, BuyManager.Item item, bool addVolume)
    {
        var dstItem = GetItem(itemList, item);
        if (dstItem == null)
        {
            itemList.Add(new BuyManager.Item(item.itemCategory, item.itemId, item.itemVolume));
        }
        else if(addVolume)
        {
            dstItem.itemVolume += item.itemVolume;
        }
    }

    private BuyManager.Item GetItem(List<BuyManager.Item> itemList, BuyManager.Item item)
    {
        for (int i = 0, iMax = itemList.Count; i < iMax; i++)
        {
            if (itemList[i].itemCategory == item.itemCategory && itemList[i].itemId == item.itemId)
            {
                return itemList[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Claims every listed reward in one request; ids are joined with commas, e.g. rewards 4, 7 and
    /// 9 send "4,7,9".
    /// </summary>
    public void ClickReceive()
    {
        LoadingWindow.OpenLoad();
        var rewardId = string.Empty;
        for (int i = 0, iMax = unReceivedList.Count; i < iMax; i++)
        {
            if(i > 0) { rewardId += ","; }
            rewardId += unReceivedList[i].id;
        }
        var url = Url.Event("ReceivePointReward");
        new JsonController<EventJson>(url, SuccessReceiveReward, () =>
        {
            LoadingWindow.CloseLoad();
            LoadingWindow.OpenError();
        }, "generate_id", MainManager.User.GenerateId, "reward_id", rewardId);
    }

    private void SuccessReceiveReward(EventJson json)
    {
        LoadingWindow.CloseLoad();
        EventManager.Json.userEvent = json.userEvent;
        var allList = new List<BuyManager.Item>();
        for (int j = 0, jMax = unReceivedList.Count; j < jMax; j++)
        {
            allList.AddRange(BuyManager.Item.CreateList(unReceivedList[j].data, ','));
        }
        // Possessions are read before any item is granted, so the simulation starts from holdings
        // without this claim.
        var possesionList = CreatePossesionList(allList);
        var itemBeforeList = new List<BuyManager.Item>();
        var itemAfterList = new List<BuyManager.Item>();
        bool change = false;
        for (int i = 0, iMax = unReceivedList.Count; i < iMax; i++)
        {
            var itemList = BuyManager.Item.CreateList(unReceivedList[i].data, ',');
            // In convert mode itemList is modified in place, so the loop below grants the
            // replacement coins or diamonds rather than the over-cap items.
            if(CheckUpperLimit(itemList, possesionList, true, itemBeforeList, itemAfterList))
            {
                change = true;
            }
            for (int j = 0, jMax = itemList.Count; j < jMax; j++)
            {
                BuyManager.AddItem(itemList[j]);
            }
        }
        if (change)
        {
            // Swapped items are shown in the convert window, and the chain continues when that
            // window closes.
            convertWindow.Initialize(itemBeforeList, itemAfterList, () =>
            {
                if (isAutoOpen) { Next(); }
                if (allCloseAction != null) { allCloseAction(); }
            });
        }
        else
        {
            rewardWindow.closeCompleteEvent.RemoveAllListeners();
            // Otherwise the continuation runs once the reward window has closed, and removes
            // itself so it cannot fire on a later close.
            rewardWindow.closeCompleteEvent.AddListener(() =>
            {
                if (isAutoOpen) { Next(); }
                if (allCloseAction != null) { allCloseAction(); }
                rewardWindow.closeCompleteEvent.RemoveAllListeners();
            });
        }
        rewardWindow.openFlag = false;

    }
}
