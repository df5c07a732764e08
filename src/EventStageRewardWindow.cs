/*
 * Decides at startup whether an event has unclaimed rewards earned by cleared-stage count, and
 * when opened, shows them and claims them. Initialize fetches the event data and sets the base
 * readiness flags. OpenWindow marks the window as auto-opened and calls CheckReward, which fills
 * unReceivedList, shows the first unclaimed reward and flags whether it would hit a possession
 * cap. ClickReceive sends every id in unReceivedList to the server, and SuccessReceiveReward
 * grants the items, converting capped ones. It then hands control to the next auto-open window
 * when isAutoOpen is set. CheckReward must run before ClickReceive, because both later steps read
 * unReceivedList.
 */
using JALNEDOR.Loader;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventStageRewardWindow : AutoOpenWindow
{
    /// <summary>
    /// Set only by OpenWindow; while it is false, claiming a reward closes the window without
    /// calling Next.
    /// </summary>
    private bool isAutoOpen;

    #region イベント報酬
    [SerializeField, Header("イベント報酬")] private Window rewardWindow;
    [SerializeField] private EventPointRewardGetNode rewardNode;
    [SerializeField] private GameObject convertObject;
    [SerializeField] private ConvertWindow convertWindow;
    #endregion

    /// <summary>
    /// Rewards that qualify and are still unclaimed. Each CheckReward call rebuilds it, and
    /// ClickReceive and SuccessReceiveReward reuse it, so its order decides which reward is
    /// displayed.
    /// </summary>
    private List<MstEventRewardDto> unReceivedList = new List<MstEventRewardDto>();

    public override void Initialize()
    {
        // Both callbacks set isReady, so the base class learns the request finished whether it
        // succeeded or failed. isLoadSuccess becomes true only when at least one reward is
        // claimable.
        new JALNEDOR.Json.JsonController<EventJson>(JALNEDOR.Url.Event("GetEvent"), (EventJson r) =>
        {
            isReady = true;

            // These early returns leave isLoadSuccess unset by this request. So nothing opens for
            // a missing event, an event whose need_ver is above 23, or an event whose phase is
            // NoOpen.
            if (r == null || r.mstEvent == null || r.mstEvent.need_ver > 23)
            {
                return;
            }

            if (r.GetValue((int)EventManager.MasterType.Event) == (int)EventManager.EventPhaseKind.NoOpen)
            {
                return;
            }
            // The event data is stored before the reward scan so that CheckReward can read it
            // later through EventManager.Json.
            EventManager.SetEventJson(r);

            List<MstEventRewardDto> list = r.GetEventRewardList(3);
            for(int i = 0, max = list.Count; i < max; i++)
            {
                // A reward qualifies once its value is no greater than the number of entries in
                // stageList and it is still NotReceive; for example, a reward with value 5
                // qualifies at 5 or more entries. CheckReward repeats the same test.
                if(list[i].value <= r.userEvent.stageList.Count && r.userEvent.CheckReceiveInfo(list[i].id) == (int)EventRewardManager.ReceiveType.NotReceive)
                {
                    isLoadSuccess = true;
                    break;
                }
            }
        }, () =>
        {
            isReady = true;
            isLoadSuccess = false;
        }, new object[] { "generate_id", MainManager.User.GenerateId, "os", 0 });
    }

    protected override void OpenWindow()
    {
        isAutoOpen = true;
        CheckReward();
    }

    /// <summary>
    /// Returns false with nothing shown when no event data is stored or no reward qualifies;
    /// otherwise it opens rewardWindow and returns true.
    /// </summary>
    public bool CheckReward()
    {
        if (EventManager.Json == null)
        {
            return false;
        }

        EventJson eventData = EventManager.Json;

        // 報酬があるかチェック
        unReceivedList.Clear();
        // unReceivedList is cleared just above so that repeated calls don't add duplicates.
        List<MstEventRewardDto> rewardList = eventData.GetEventRewardList(3);
        for (int i = 0, max = rewardList.Count; i < max; i++)
        {
            if (rewardList[i].value <= eventData.userEvent.stageList.Count && eventData.userEvent.CheckReceiveInfo(rewardList[i].id) == (int)EventRewardManager.ReceiveType.NotReceive)
            {
                unReceivedList.Add(rewardList[i]);
            }
        }

        if (unReceivedList.Count == 0)
        {
            return false;
        }

        // The possession list covers the items of all unclaimed rewards, not only the displayed
        // one, and holds the current owned counts for Building, Cat and Dress items.
        List<BuyManager.Item> unReceivedItemList = new List<BuyManager.Item>();
        for (int i = 0, max = unReceivedList.Count; i < max; i++)
        {
            unReceivedItemList.AddRange(BuyManager.Item.CreateList(unReceivedList[i].data, ','));
        }
        List<BuyManager.Item> itemList = CreatePossesionList(unReceivedItemList);

        convertObject.SetActive(false);
        // Only the first item of the first unclaimed reward is kept, since rewardNode shows one
        // reward value and one item.
        List<BuyManager.Item> rewardItemList = BuyManager.Item.CreateList(unReceivedList[0].data, ',');
        while(rewardItemList.Count > 1)
        {
            rewardItemList.RemoveAt(rewardItemList.Count - 1);
        }
        // With convert false, CheckUpperLimit returns true at the first item at or over the cap,
        // but items under the cap before it are still added to the possession list.
        if (CheckUpperLimit(rewardItemList, itemList, false))
        {
            // The conversion notice is hidden above and is shown only when the displayed item is
            // already at its cap.
            convertObject.SetActive(true);
        }
        rewardNode.InitializeStage(unReceivedList[0].value, rewardItemList[0]);
        rewardWindow.openFlag = true;

        return true;
    }

    /// <summary>
    /// アイテム報酬内に上限に引っかかるものがあるかどうか
    /// </summary>
    /// <param name="itemList"></param>
    /// <returns></returns>
    private bool CheckUpperLimit(List<BuyManager.Item> itemList, List<BuyManager.Item> possesionList, bool convert, List<BuyManager.Item> beforeList = null, List<BuyManager.Item> afterList = null)
    {
        // With convert true, each item at or over its cap is replaced in itemList by a converted
        // item and recorded in beforeList and afterList when they are given; the method returns
        // true if any item was replaced. Items under the cap add their volume to possesionList, so
        // later duplicates see the raised count. If a cat's cap were 10 and 9 were owned, a first
        // copy of volume 1 raises the count to 10 and a second copy is converted.
        bool ret = false;

        for (int i = 0, max = itemList.Count; i < max; i++)
        {
            BuyManager.Item upItem = GetItem(possesionList, itemList[i]);
            // Items with no possession entry, such as categories other than Building, Cat and
            // Dress, are left unchanged and never count as capped.
            if (upItem == null)
            {
                continue;
            }
            switch (itemList[i].itemCategory)
            {
                case BuyManager.Category.Building:
                    int num = 0;
                    MstBuilding mstBuilding = MstData.GetMstBuilding(itemList[i].itemId);
                    // Buildings of the Unique category use the wall-and-floor cap; all other
                    // buildings use the general building cap.
                    if (mstBuilding.category == (int)BuildingCategory.Unique) { num = MstData.MaxPossesionWallAndFloor; }
                    else { num = MstData.MaxPossesionBuilding; }
                    if (upItem != null && upItem.itemVolume >= num)
                    {
                        if (!convert)
                        {
                            return true;
                        }

                        ret = true;
                        if(beforeList != null)
                        {
                            beforeList.Add(itemList[i]);
                        }
                        // The replacement is written into itemList itself, so the caller grants
                        // the converted coin pad points instead of the building.
                        itemList[i] = new BuyManager.Item(BuyManager.Category.PadPoint, (int)PadPointKind.Coin, MstData.GetConvertPadPoint(itemList[i].itemId));
                        if(afterList != null)
                        {
                            afterList.Add(itemList[i]);
                        }
                    }
                    else
                    {
                        AddItemList(possesionList, itemList[i], true);
                    }
                    break;
                case BuyManager.Category.Cat:
                    if (upItem != null && upItem.itemVolume >= MstData.CatTypeCapacityMax)
                    {
                        if (!convert)
                        {
                            return true;
                        }

                        ret = true;
                        if (beforeList != null)
                        {
                            beforeList.Add(itemList[i]);
                        }
                        // A capped cat becomes a fixed diamond amount, and a capped dress below
                        // becomes coin pad points.
                        itemList[i] = new BuyManager.Item(BuyManager.Category.Diamond, (int)DiamondKind.Normal, MstData.CatConvertDiamond);
                        if (afterList != null)
                        {
                            afterList.Add(itemList[i]);
                        }
                    }
                    else
                    {
                        AddItemList(possesionList, itemList[i], true);
                    }
                    break;
                case BuyManager.Category.Dress:
                    if (upItem != null && upItem.itemVolume >= MstData.DressTypeCapacityMax)
                    {
                        if (!convert)
                        {
                            return true;
                        }

                        ret = true;
                        if (beforeList != null)
                        {
                            beforeList.Add(itemList[i]);
                        }
                        itemList[i] = new BuyManager.Item(BuyManager.Category.PadPoint, (int)PadPointKind.Coin, MstData.DressUpConvertPoint);
                        if(afterList != null)
                        {
                            afterList.Add(itemList[i]);
                        }
                    }
                    else
                    {
                        AddItemList(possesionList, itemList[i], true);
                    }
                    break;
            }
        }
        return ret;

    }

    /// <summary>
    /// 現在の所持リストを作成する
    /// </summary>
    /// <param name="itemList"></param>
    /// <returns></returns>
    private List<BuyManager.Item> CreatePossesionList(List<BuyManager.Item> itemList)
    {
        // Yields one entry per distinct category and id, with the volume set to the count
        // currently owned rather than the reward amount. Duplicates are skipped because addVolume
        // is false.
        List<BuyManager.Item> ret = new List<BuyManager.Item>();

        for (int i = 0, max = itemList.Count; i < max; i++)
        {
            switch (itemList[i].itemCategory)
            {
                case BuyManager.Category.Building:
                case BuyManager.Category.Cat:
                case BuyManager.Category.Dress:
                    BuyManager.Item item = new BuyManager.Item(itemList[i].itemCategory, itemList[i].itemId, BuyManager.GetPossesionNum(itemList[i]));
                    AddItemList(ret, item, false);
                    break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Stores a new Item copy rather than the given instance, so later volume increases change only
    /// the list's entry. An existing entry gains the volume only when addVolume is true.
    /// </summary>
    private void AddItemList(List<BuyManager.Item> itemList, BuyManager.Item item, bool addVolume)
    {
        BuyManager.Item checkItem = GetItem(itemList, item);
        if (checkItem == null)
        {
            itemList.Add(new BuyManager.Item(item.itemCategory, item.itemId, item.itemVolume));
        }
        else if (addVolume)
        {
            checkItem.itemVolume += item.itemVolume;
        }
    }

    /// <summary>
    /// Searches the list in order, matching category and id, and returns the first match or null.
    /// </summary>
    private BuyManager.Item GetItem(List<BuyManager.Item> itemList, BuyManager.Item item)
    {
        for (int i = 0, max = itemList.Count; i < max; i++)
        {
            if (itemList[i].itemCategory == item.itemCategory && itemList[i].itemId == item.itemId)
            {
                return itemList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 報酬受け取り
    /// </summary>
    public void ClickReceive()
    {
        // Reward ids are joined with commas in unReceivedList order, so ids 4 and 7 are sent as
        // "4,7".
        LoadingWindow.OpenLoad();
        string rewardId = string.Empty;
        for(int i = 0, max = unReceivedList.Count; i < max; i++)
        {
            if(i > 0)
            {
                rewardId += ",";
            }
            rewardId += unReceivedList[i].id;
        }

        new JALNEDOR.Json.JsonController<EventJson>(JALNEDOR.Url.Event("ReceivePointReward"), SuccessReceiveReward,
            () => {
                // On failure, the loading overlay is closed before the error window opens, and
                // nothing is granted.
                LoadingWindow.CloseLoad();
                LoadingWindow.OpenError();
            }, new object[] { "generate_id", MainManager.User.GenerateId, "reward_id", rewardId });
    }

    /// <summary>
    /// Takes the user event state from the server reply, then grants every item of every claimed
    /// reward locally, running the same cap check with convert true.
    /// </summary>
    private void SuccessReceiveReward(EventJson json)
    {
        LoadingWindow.CloseLoad();
        EventManager.Json.userEvent = json.userEvent;

        List<BuyManager.Item> unReceivedItemList = new List<BuyManager.Item>();
        for (int i = 0, max = unReceivedList.Count; i < max; i++)
        {
            unReceivedItemList.AddRange(BuyManager.Item.CreateList(unReceivedList[i].data, ','));
        }
        // One possession list is shared across all rewards, so the caps add up over the whole
        // claim.
        List<BuyManager.Item> itemList = CreatePossesionList(unReceivedItemList);
        List<BuyManager.Item> beforeList = new List<BuyManager.Item>();
        List<BuyManager.Item> afterList = new List<BuyManager.Item>();

        bool isConvert = false;
        for (int i = 0, max = unReceivedList.Count; i < max; i++)
        {
            List<BuyManager.Item> buyList = BuyManager.Item.CreateList(unReceivedList[i].data, ',');
            // buyList is converted in place before granting, so capped items are added in their
            // converted form.
            if (CheckUpperLimit(buyList, itemList, true, beforeList, afterList))
            {
                isConvert = true;
            }
            for (int j = 0, max2 = buyList.Count; j < max2; j++)
            {
                BuyManager.AddItem(buyList[j]);
               
            }
        }
        if (isConvert)
        {
            // Capped items were converted, so the conversion window lists what changed; its
            // callback moves on to the next auto-open window.
            convertWindow.Initialize(beforeList, afterList, () =>
            {
                if(isAutoOpen)
                {
                    Next();
                }
            });
        }
        else
        {
            if (isAutoOpen)
            {
                // Listeners are cleared before adding, so only one Next call runs when the window
                // finishes closing, and the handler removes itself afterwards.
                rewardWindow.closeCompleteEvent.RemoveAllListeners();
                rewardWindow.closeCompleteEvent.AddListener(() =>
                {
                    Next();
                    rewardWindow.closeCompleteEvent.RemoveAllListeners();
                });
            }
        }
        // On the non-conversion path, closing the window is what fires closeCompleteEvent.
        rewardWindow.openFlag = false;
    }
}
