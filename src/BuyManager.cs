/*
 * Handles buying and granting items against the SaveData singleton. A priced item is checked
 * against one currency balance, paid for, added to the player's holdings and optionally logged to
 * a history endpoint. Item and Price parse underscore-separated records out of comma-separated
 * lists. Category selects the save field, sprite, name, price and paying currency through parallel
 * switch statements, so a new category needs a case in each. Currency reads, checks and deductions
 * go through CurrencyType switches, where Ticket and None match no balance.
 */
using JALNEDOR.Json;
using UnityEngine;

public class BuyManager : MonoBehaviour
{
    /// <summary>
    /// Grant record: a category, an id inside that category that selects which cat, building, dress
    /// or badge, and an amount that AddItem receives as num.
    /// </summary>
    public class Item
    {
        public BuyManager.Category itemCategory;
        public int itemId;
        public int itemVolume;

        public Item(BuyManager.Category itemCategory, int itemId, int itemVolume)
        {
            this.itemCategory = itemCategory;
            this.itemId = itemId;
            this.itemVolume = itemVolume;
        }

        /// <summary>
        /// Parses "category_id_volume", where each part must be a non-empty integer and any parts
        /// after the third are ignored; "14_0_500" gives Coin, id 0, volume 500. Returns null for
        /// null or empty input, for fewer than three parts, or for any part that fails
        /// int.TryParse.
        /// </summary>
        public static BuyManager.Item Create(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            string[] array = data.Split(new char[]
            {
                '_'
            });
            if (array != null && array.Length >= 3 && !string.IsNullOrEmpty(array[0]) && !string.IsNullOrEmpty(array[1]) && !string.IsNullOrEmpty(array[2]))
            {
                int num = 0;
                int itemId = 0;
                int itemVolume = 0;
                // flag collects all three parse results with &=, so a single bad part rejects the
                // whole record, while every TryParse still runs.
                bool flag = true;
                flag &= int.TryParse(array[0], out num);
                flag &= int.TryParse(array[1], out itemId);
                flag &= int.TryParse(array[2], out itemVolume);
                if (flag)
                {
                    // The category number is cast without a range check, so an int that matches no
                    // enum member still produces an Item.
                    return new BuyManager.Item((BuyManager.Category)num, itemId, itemVolume);
                }
            }
            return null;
        }

        /// <summary>
        /// Splits on split, a comma by default, and keeps only the entries Create accepts;
        /// "2_0_10,bad,14_0_500" yields two items. Null or empty data returns an empty list, never
        /// null.
        /// </summary>
        public static System.Collections.Generic.List<BuyManager.Item> CreateList(string data, char split = ',')
        {
            System.Collections.Generic.List<BuyManager.Item> list = new System.Collections.Generic.List<BuyManager.Item>();
            if (string.IsNullOrEmpty(data))
            {
                return list;
            }
            string[] array = data.Split(new char[]
            {
                split
            });
            if (array == null || array.Length == 0)
            {
                return list;
            }
            int i = 0;
            int num = array.Length;
            while (i < num)
            {
                BuyManager.Item item = BuyManager.Item.Create(array[i]);
                if (item != null)
                {
                    list.Add(item);
                }
                i++;
            }
            return list;
        }
    }

    /// <summary>
    /// Cost record: which balance to pay from and how much.
    /// </summary>
    public class Price
    {
        public BuyManager.CurrencyType currencyType;
        public int price;

        public Price(BuyManager.CurrencyType currencyType, int price)
        {
            this.currencyType = currencyType;
            this.price = price;
        }

        /// <summary>
        /// Parses "currency_price"; "1_300" gives Diamond, 300. Rejects null or empty input, fewer
        /// than two parts, or a part that is not an integer, and ignores any third part.
        /// </summary>
        public static BuyManager.Price Create(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }
            string[] array = data.Split(new char[]
            {
                '_'
            });
            if (array != null && array.Length >= 2 && !string.IsNullOrEmpty(array[0]) && !string.IsNullOrEmpty(array[1]))
            {
                int num = 0;
                int price = 0;
                bool flag = true;
                flag &= int.TryParse(array[0], out num);
                flag &= int.TryParse(array[1], out price);
                if (flag)
                {
                    // The currency number is cast unchecked, like the category in Item.Create.
                    return new BuyManager.Price((BuyManager.CurrencyType)num, price);
                }
            }
            return null;
        }

        /// <summary>
        /// Same splitting as Item.CreateList, with Price.Create deciding which entries are kept.
        /// </summary>
        public static System.Collections.Generic.List<BuyManager.Price> CreateList(string data, char split = ',')
        {
            System.Collections.Generic.List<BuyManager.Price> list = new System.Collections.Generic.List<BuyManager.Price>();
            if (string.IsNullOrEmpty(data))
            {
                return list;
            }
            string[] array = data.Split(new char[]
            {
                split
            });
            if (array == null || array.Length == 0)
            {
                return list;
            }
            int i = 0;
            int num = array.Length;
            while (i < num)
            {
                BuyManager.Price price = BuyManager.Price.Create(array[i]);
                if (price != null)
                {
                    list.Add(price);
                }
                i++;
            }
            return list;
        }
    }

    /// <summary>
    /// The numeric values are what Item.Create reads from its first field, counting from None = 0,
    /// so Coin is 14. Entries from Roulette on start at 1000 and have no case in any switch in this
    /// class.
    /// </summary>
    public enum Category
    {
        None,
        Cat,
        Diamond,
        Building,
        StorokeLife,
        Heart,
        CatCapacityHouse,
        CatCapacityStudio,
        PuzzleCross,
        PuzzleRainbow,
        PuzzleBomb,
        PuzzleShuffle,
        PuzzleHammer,
        PuzzleColorHammer,
        Coin,
        PadPoint,
        PuzzleContinue,
        StageStar,
        FurnitureCapacityHouse,
        FurnitureCapacityStudio,
        HeartShard,
        Dress,
        FurntureGachaTicket,
        DressGachaTicket,
        EventBadge,
        EventBoost,
        Roulette = 1000,
        RouletteShorter,
        VisitFriend,
        SelectAttendant,
        CatCharmLevelUp,
        CouplingShorter,
        Greeting,
        CaptureStudio,
        Share,
        Gacha,
        GachaShorter
    }

    /// <summary>
    /// The order sets the numbers that Price.Create and a building's moneyType are cast from: Coin
    /// 0, Diamond 1, PadPoint 2, StageStar 3, Ticket 4, None 5. Ticket has no balance in
    /// CheckCurrency, CurrentCurrency or Payment.
    /// </summary>
    public enum CurrencyType
    {
        Coin,
        Diamond,
        PadPoint,
        StageStar,
        Ticket,
        None
    }

    /// <summary>
    /// Looks up the currency and unit price for the category, multiplies the price by num and hands
    /// the total to the full overload; PuzzleRainbow x3 costs 13 * 3 = 39 Diamond. Returns false
    /// with nothing changed when the currency is None. That covers Cat, Diamond, PadPoint,
    /// StageStar, Dress, tickets, badges and a building missing from master data.
    /// </summary>
    public static bool BuyItem(BuyManager.Category category, int itemId, int num, bool sendHistory = true)
    {
        BuyManager.CurrencyType currencyType = BuyManager.GetCurrencyType(category, itemId);
        if (currencyType == BuyManager.CurrencyType.None)
        {
            return false;
        }
        int price = BuyManager.GetPrice(category, itemId) * num;
        return BuyManager.BuyItem(category, itemId, num, currencyType, price, sendHistory);
    }

    /// <summary>
    /// The balance check comes first, so a failed purchase changes nothing. Possession and balance
    /// are read before Payment and AddItem so the history entry can report values from before and
    /// after the purchase. Only the four balance currencies can pass the check; Ticket and None
    /// always return false here.
    /// </summary>
    public static bool BuyItem(BuyManager.Category category, int itemId, int num, BuyManager.CurrencyType currencyType, int price, bool sendHistory = true)
    {
        if (!BuyManager.CheckCurrency(currencyType, price))
        {
            return false;
        }
        int possesionNum = BuyManager.GetPossesionNum(category, itemId);
        // Balance before payment, sent as beforeUse.
        int num2 = BuyManager.CurrentCurrency(currencyType);
        BuyManager.Payment(currencyType, price);
        // PuzzleContinue and EventBoost have no case in AddItem, so buying them here only deducts
        // the price; whatever they grant is not applied by this method.
        BuyManager.AddItem(category, itemId, num);
        if (sendHistory)
        {
            // state1 and state2 carry possession before and after the grant; holding 2 PuzzleBomb
            // and buying 3 reports 2 and 5. state3 is always 0 from here.
            BuyManager.SendHst((int)category, itemId, num, (int)currencyType, price, num2, possesionNum, BuyManager.GetPossesionNum(category, itemId), 0);
        }
        return true;
    }

    /// <summary>
    /// Null items are ignored, so a Create result can be passed directly.
    /// </summary>
    public static void AddItem(BuyManager.Item item)
    {
        if (item == null)
        {
            return;
        }
        BuyManager.AddItem(item.itemCategory, item.itemId, item.itemVolume);
    }

    /// <summary>
    /// Applies a grant directly to SaveData, with no payment. Counter categories add num directly,
    /// so a negative num subtracts. Cat, Building and Dress repeat num times, so num of zero or
    /// less adds nothing. Each repeat re-initializes the entry that the matching GetRelinquish call
    /// returns for that id, or creates a new entry when it returns null. Categories without a case,
    /// such as None, PuzzleContinue, EventBoost and those from Roulette on, change nothing.
    /// </summary>
    public static void AddItem(BuyManager.Category category, int itemId, int num)
    {
        switch (category)
        {
            case BuyManager.Category.Cat:
                for (int i = 0; i < num; i++)
                {
                    UserCatData relinquishCatData = SaveData.Instance.GetRelinquishCatData(itemId);
                    if (relinquishCatData != null)
                    {
                        relinquishCatData.Initialize();
                    }
                    else
                    {
                        SaveData.Instance.AddNewCat(itemId);
                    }
                }
                break;
            case BuyManager.Category.Diamond:
                SaveData.Instance.diamond += num;
                break;
            case BuyManager.Category.Building:
                for (int j = 0; j < num; j++)
                {
                    UserBuildingData relinquishBuildingData = SaveData.Instance.GetRelinquishBuildingData(itemId);
                    if (relinquishBuildingData != null)
                    {
                        relinquishBuildingData.Initialize();
                    }
                    else
                    {
                        SaveData.Instance.AddNewBuilding(itemId);
                    }
                }
                break;
            case BuyManager.Category.StorokeLife:
                SaveData.Instance.life += num;
                break;
            case BuyManager.Category.Heart:
                SaveData.Instance.heart += num;
                break;
            case BuyManager.Category.CatCapacityHouse:
                SaveData.Instance.catCapacityHouse += num;
                break;
            case BuyManager.Category.CatCapacityStudio:
                SaveData.Instance.catCapacityStudio += num;
                break;
            case BuyManager.Category.PuzzleCross:
                SaveData.Instance.puzzleCross += num;
                break;
            case BuyManager.Category.PuzzleRainbow:
                SaveData.Instance.puzzleRainbow += num;
                break;
            case BuyManager.Category.PuzzleBomb:
                SaveData.Instance.puzzleBomb += num;
                break;
            case BuyManager.Category.PuzzleShuffle:
                SaveData.Instance.puzzleShuffle += num;
                break;
            case BuyManager.Category.PuzzleHammer:
                SaveData.Instance.puzzleHammer += num;
                break;
            case BuyManager.Category.PuzzleColorHammer:
                SaveData.Instance.puzzleColorHammer += num;
                break;
            case BuyManager.Category.Coin:
                SaveData.Instance.coin += num;
                break;
            case BuyManager.Category.PadPoint:
                SaveData.Instance.padPoint += num;
                break;
            // StageStar is stored in puzzleStar, the same field that CheckCurrency,
            // CurrentCurrency and Payment use for the StageStar currency.
            case BuyManager.Category.StageStar:
                SaveData.Instance.puzzleStar += num;
                break;
            case BuyManager.Category.FurnitureCapacityHouse:
                SaveData.Instance.furnitureCapacityHouse += num;
                break;
            case BuyManager.Category.FurnitureCapacityStudio:
                SaveData.Instance.furnitureCapacityStudio += num;
                break;
            case BuyManager.Category.HeartShard:
                SaveData.Instance.heartShard += num;
                break;
            case BuyManager.Category.Dress:
                for (int k = 0; k < num; k++)
                {
                    UserDressData relinquishDressData = SaveData.Instance.GetRelinquishDressData(itemId);
                    if (relinquishDressData != null)
                    {
                        relinquishDressData.Initialize();
                    }
                    else
                    {
                        SaveData.Instance.AddNewDress(itemId);
                    }
                }
                break;
            case BuyManager.Category.FurntureGachaTicket:
                SaveData.Instance.furnitureGachaTicket += num;
                break;
            case BuyManager.Category.DressGachaTicket:
                SaveData.Instance.dressGachaTicket += num;
                break;
            // One badge per call; num is not used in this case.
            case BuyManager.Category.EventBadge:
                SaveData.Instance.AddEventBadge(itemId);
                break;
        }
    }

    /// <summary>
    /// Same currency and price lookup as the first BuyItem overload, without paying; it returns the
    /// result that the balance check in that BuyItem call would give at this moment.
    /// </summary>
    public static bool CheckCurrency(BuyManager.Category category, int itemId, int num)
    {
        BuyManager.CurrencyType currencyType = BuyManager.GetCurrencyType(category, itemId);
        if (currencyType == BuyManager.CurrencyType.None)
        {
            return false;
        }
        int price = BuyManager.GetPrice(category, itemId) * num;
        return BuyManager.CheckCurrency(currencyType, price);
    }

    /// <summary>
    /// A balance equal to the price passes, so coin 100 against price 100 is true. Ticket, None and
    /// any unlisted value are always false.
    /// </summary>
    public static bool CheckCurrency(BuyManager.CurrencyType currencyType, int price)
    {
        return (currencyType == BuyManager.CurrencyType.Coin && SaveData.Instance.coin >= price) || (currencyType == BuyManager.CurrencyType.Diamond && SaveData.Instance.diamond >= price) || (currencyType == BuyManager.CurrencyType.PadPoint && SaveData.Instance.padPoint >= price) || (currencyType == BuyManager.CurrencyType.StageStar && SaveData.Instance.puzzleStar >= price);
    }

    /// <summary>
    /// Returns -1 for Ticket, None or any unlisted value, because those have no balance field.
    /// </summary>
    public static int CurrentCurrency(BuyManager.CurrencyType currencyType)
    {
        switch (currencyType)
        {
            case BuyManager.CurrencyType.Coin:
                return SaveData.Instance.coin;
            case BuyManager.CurrencyType.Diamond:
                return SaveData.Instance.diamond;
            case BuyManager.CurrencyType.PadPoint:
                return SaveData.Instance.padPoint;
            case BuyManager.CurrencyType.StageStar:
                return SaveData.Instance.puzzleStar;
        }
        return -1;
    }

    /// <summary>
    /// Subtracts without any check of its own; BuyItem runs CheckCurrency before calling it. Ticket
    /// and None change nothing.
    /// </summary>
    public static void Payment(BuyManager.CurrencyType currencyType, int price)
    {
        switch (currencyType)
        {
            case BuyManager.CurrencyType.Coin:
                SaveData.Instance.coin -= price;
                break;
            case BuyManager.CurrencyType.Diamond:
                SaveData.Instance.diamond -= price;
                break;
            case BuyManager.CurrencyType.PadPoint:
                SaveData.Instance.padPoint -= price;
                break;
            case BuyManager.CurrencyType.StageStar:
                SaveData.Instance.puzzleStar -= price;
                break;
        }
    }

    public static Sprite GetSprite(BuyManager.Item item)
    {
        return BuyManager.GetSprite(item.itemCategory, item.itemId, false);
    }

    /// <summary>
    /// small picks the _s sprite only for Diamond, Coin and the two gacha tickets; all other
    /// categories ignore it. Returns null for categories without a case, and for a cat or building
    /// id that master data does not return.
    /// </summary>
    public static Sprite GetSprite(BuyManager.Category category, int itemId, bool small = false)
    {
        switch (category)
        {
            case BuyManager.Category.Cat:
            {
                MstCat mstCat = MstData.GetMstCat(itemId);
                if (mstCat == null)
                {
                    return null;
                }
                return SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
            }
            case BuyManager.Category.Diamond:
                return SpriteAtlasHolder.Instance.GetUISprite((!small) ? "diamond" : "diamond_s");
            case BuyManager.Category.Building:
            {
                MstBuilding mstBuilding = MstData.GetMstBuilding(itemId);
                if (mstBuilding == null)
                {
                    return null;
                }
                return SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding);
            }
            case BuyManager.Category.StorokeLife:
                return SpriteAtlasHolder.Instance.GetUISprite("icon_heart_2");
            case BuyManager.Category.Heart:
                return SpriteAtlasHolder.Instance.GetUISprite("icon_heart_1");
            case BuyManager.Category.CatCapacityHouse:
            case BuyManager.Category.CatCapacityStudio:
                return SpriteAtlasHolder.Instance.GetUISprite("bt_catselect");
            case BuyManager.Category.PuzzleCross:
                return SpriteAtlasHolder.Instance.GetPuzzleSprite("block_1_5");
            case BuyManager.Category.PuzzleRainbow:
                return SpriteAtlasHolder.Instance.GetPuzzleSprite("block_19_1");
            case BuyManager.Category.PuzzleBomb:
                return SpriteAtlasHolder.Instance.GetPuzzleSprite("block_1_2");
            case BuyManager.Category.PuzzleShuffle:
                return SpriteAtlasHolder.Instance.GetUISprite("item_2");
            case BuyManager.Category.PuzzleHammer:
                return SpriteAtlasHolder.Instance.GetUISprite("item_1");
            case BuyManager.Category.PuzzleColorHammer:
                return SpriteAtlasHolder.Instance.GetUISprite("item_3");
            case BuyManager.Category.Coin:
                return SpriteAtlasHolder.Instance.GetUISprite((!small) ? "coin" : "coin_s");
            case BuyManager.Category.PadPoint:
                // PadPoint and StageStar use the same currency icons that SpriteAtlasHolder gives
                // for their CurrencyType.
                return SpriteAtlasHolder.Instance.GetCurrencyIcon(BuyManager.CurrencyType.PadPoint);
            case BuyManager.Category.StageStar:
                return SpriteAtlasHolder.Instance.GetCurrencyIcon(BuyManager.CurrencyType.StageStar);
            case BuyManager.Category.HeartShard:
                return SpriteAtlasHolder.Instance.GetUISprite("icon_heart_3");
            case BuyManager.Category.Dress:
                return SpriteAtlasHolder.Instance.GetDressIcon(MstData.GetMstDress(itemId));
            case BuyManager.Category.EventBadge:
                return SpriteAtlasHolder.Instance.GetBadgeIcon(itemId, true);
            case BuyManager.Category.DressGachaTicket:
                return SpriteAtlasHolder.Instance.GetUISprite((!small) ? "DressTicket" : "DressTicket_s");
            case BuyManager.Category.FurntureGachaTicket:
                return SpriteAtlasHolder.Instance.GetUISprite((!small) ? "FurnitureTicket" : "FurnitureTicket_s");
        }
        return null;
    }

    public static int GetPossesionNum(BuyManager.Item item)
    {
        return BuyManager.GetPossesionNum(item.itemCategory, item.itemId);
    }

    /// <summary>
    /// Cat, Building and Dress return how many owned entries have that id. The other listed
    /// categories return the stored counter and ignore itemId. -1 means the category has no stored
    /// amount here, for example EventBadge or PuzzleContinue.
    /// </summary>
    public static int GetPossesionNum(BuyManager.Category category, int itemId)
    {
        switch (category)
        {
            case BuyManager.Category.Cat:
                return SaveData.Instance.GetUserCatDataFromCatNo(itemId).Count;
            case BuyManager.Category.Diamond:
                return SaveData.Instance.diamond;
            case BuyManager.Category.Building:
                return SaveData.Instance.GetUserBuildingDataList(itemId).Count;
            case BuyManager.Category.StorokeLife:
                return SaveData.Instance.life;
            case BuyManager.Category.Heart:
                return SaveData.Instance.heart;
            case BuyManager.Category.CatCapacityHouse:
                return SaveData.Instance.catCapacityHouse;
            case BuyManager.Category.CatCapacityStudio:
                return SaveData.Instance.catCapacityStudio;
            case BuyManager.Category.PuzzleCross:
                return SaveData.Instance.puzzleCross;
            case BuyManager.Category.PuzzleRainbow:
                return SaveData.Instance.puzzleRainbow;
            case BuyManager.Category.PuzzleBomb:
                return SaveData.Instance.puzzleBomb;
            case BuyManager.Category.PuzzleShuffle:
                return SaveData.Instance.puzzleShuffle;
            case BuyManager.Category.PuzzleHammer:
                return SaveData.Instance.puzzleHammer;
            case BuyManager.Category.PuzzleColorHammer:
                return SaveData.Instance.puzzleColorHammer;
            case BuyManager.Category.Coin:
                return SaveData.Instance.coin;
            case BuyManager.Category.PadPoint:
                return SaveData.Instance.padPoint;
            case BuyManager.Category.StageStar:
                return SaveData.Instance.puzzleStar;
            case BuyManager.Category.FurnitureCapacityHouse:
                return SaveData.Instance.furnitureCapacityHouse;
            case BuyManager.Category.FurnitureCapacityStudio:
                return SaveData.Instance.furnitureCapacityStudio;
            case BuyManager.Category.HeartShard:
                return SaveData.Instance.heartShard;
            case BuyManager.Category.Dress:
                return SaveData.Instance.GetUserDressDataList(itemId).Count;
            case BuyManager.Category.FurntureGachaTicket:
                return SaveData.Instance.furnitureGachaTicket;
            case BuyManager.Category.DressGachaTicket:
                return SaveData.Instance.dressGachaTicket;
        }
        return -1;
    }

    /// <summary>
    /// Chooses which balance pays for a category. A building uses its master data's moneyType, and
    /// a missing building gives None. The consumables, capacity upgrades, Coin, PuzzleContinue and
    /// EventBoost cost Diamond. Every other category returns None, which BuyItem treats as not for
    /// sale.
    /// </summary>
    public static BuyManager.CurrencyType GetCurrencyType(BuyManager.Category category, int itemId)
    {
        switch (category)
        {
            case BuyManager.Category.Cat:
            case BuyManager.Category.Diamond:
            case BuyManager.Category.PadPoint:
            case BuyManager.Category.StageStar:
                return BuyManager.CurrencyType.None;
            case BuyManager.Category.Building:
            {
                MstBuilding mstBuilding = MstData.GetMstBuilding(itemId);
                if (mstBuilding == null)
                {
                    return BuyManager.CurrencyType.None;
                }
                // moneyType is cast with the CurrencyType numbering above, so 1 means Diamond.
                return (BuyManager.CurrencyType)mstBuilding.moneyType;
            }
            case BuyManager.Category.StorokeLife:
            case BuyManager.Category.Heart:
            case BuyManager.Category.CatCapacityHouse:
            case BuyManager.Category.CatCapacityStudio:
            case BuyManager.Category.PuzzleCross:
            case BuyManager.Category.PuzzleRainbow:
            case BuyManager.Category.PuzzleBomb:
            case BuyManager.Category.PuzzleShuffle:
            case BuyManager.Category.PuzzleHammer:
            case BuyManager.Category.PuzzleColorHammer:
            case BuyManager.Category.Coin:
            case BuyManager.Category.PuzzleContinue:
            case BuyManager.Category.FurnitureCapacityHouse:
            case BuyManager.Category.FurnitureCapacityStudio:
            case BuyManager.Category.HeartShard:
            case BuyManager.Category.EventBoost:
                return BuyManager.CurrencyType.Diamond;
        }
        return BuyManager.CurrencyType.None;
    }

    /// <summary>
    /// Unit price in the currency that GetCurrencyType picks. Prices exist only for buildings (from
    /// master data), the six puzzle items, PuzzleContinue and EventBoost ids 1 and 2. Everything
    /// else, including a missing building or another EventBoost id, falls through to 9999999.
    /// </summary>
    public static int GetPrice(BuyManager.Category category, int itemId = 0)
    {
        switch (category)
        {
            case BuyManager.Category.Building:
            {
                MstBuilding mstBuilding = MstData.GetMstBuilding(itemId);
                if (mstBuilding != null)
                {
                    return mstBuilding.money;
                }
                break;
            }
            case BuyManager.Category.PuzzleCross:
                return 10;
            case BuyManager.Category.PuzzleRainbow:
                return 13;
            case BuyManager.Category.PuzzleBomb:
                return 10;
            case BuyManager.Category.PuzzleShuffle:
                return 15;
            case BuyManager.Category.PuzzleHammer:
                return 15;
            case BuyManager.Category.PuzzleColorHammer:
                return 20;
            case BuyManager.Category.PuzzleContinue:
                return 15;
            case BuyManager.Category.EventBoost:
                // EventBoost ids 1 and 2 cost 35 and 65; any other id ends at the 9999999
                // fallback.
                switch (itemId)
                {
                    case 1:
                        return 35;
                    case 2:
                        return 65;
                }
                break;
        }
        return 9999999;
    }

    public static string GetName(BuyManager.Item item)
    {
        return BuyManager.GetName(item.itemCategory, item.itemId);
    }

    /// <summary>
    /// Returns the master-data name for buildings, cats and badges, and localized text for the
    /// fixed categories. Returns string.Empty when the category has no case or the master lookup
    /// returns null.
    /// </summary>
    public static string GetName(BuyManager.Category category, int itemId)
    {
        switch (category)
        {
            case BuyManager.Category.Building:
            {
                MstBuilding mstBuilding = MstData.GetMstBuilding(itemId);
                if (mstBuilding != null)
                {
                    return mstBuilding.GetName();
                }
                break;
            }
            case BuyManager.Category.Cat:
            {
                MstCat mstCat = MstData.GetMstCat(itemId);
                if (mstCat != null)
                {
                    return mstCat.GetName();
                }
                break;
            }
            case BuyManager.Category.EventBadge:
            {
                MstBadge mstBadge = MstData.GetMstBadge(itemId, true);
                if (mstBadge != null)
                {
                    return mstBadge.GetName();
                }
                break;
            }
            // Each fixed category maps to one Localization text key.
            case BuyManager.Category.Diamond:
                return Localization.GetText("t153");
            case BuyManager.Category.Coin:
                return Localization.GetText("t154");
            case BuyManager.Category.Heart:
                return Localization.GetText("t155");
            case BuyManager.Category.StorokeLife:
                return Localization.GetText("t156");
            case BuyManager.Category.PuzzleCross:
                return Localization.GetText("t537");
            case BuyManager.Category.PuzzleRainbow:
                return Localization.GetText("t538");
            case BuyManager.Category.PuzzleBomb:
                return Localization.GetText("t539");
            case BuyManager.Category.PuzzleShuffle:
                return Localization.GetText("t540");
            case BuyManager.Category.PuzzleHammer:
                return Localization.GetText("t541");
            case BuyManager.Category.PuzzleColorHammer:
                return Localization.GetText("t542");
            case BuyManager.Category.FurntureGachaTicket:
                return Localization.GetText("t546");
            case BuyManager.Category.DressGachaTicket:
                return Localization.GetText("t545");
            case BuyManager.Category.PadPoint:
                return Localization.GetText("t172");
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds a JsonController for the InsertHstItem history URL. Both callbacks are empty, so
    /// nothing here reacts to the result. The object array holds alternating key and value pairs:
    /// the purchase details and beforeUse, then all four balances. Those balances are read when
    /// this runs, which is after Payment and AddItem when called from BuyItem. The three state
    /// slots are keyed by Post.State, and app_ver comes last.
    /// </summary>
    public static void SendHst(int category, int itemId, int volume, int currency, int price, int beforeUse, int state1 = 0, int state2 = 0, int state3 = 0)
    {
        new JsonController<JsonBase>(JALNEDOR.Url.History("InsertHstItem"), delegate(JsonBase r)
        {
        }, delegate
        {
        }, new object[]
        {
            "generate_id",
            MainManager.User.GenerateId,
            "item_category",
            category,
            "item_id",
            itemId,
            "volume",
            volume,
            "currency",
            currency,
            "price",
            price,
            "before_use",
            beforeUse,
            "coin",
            SaveData.Instance.coin,
            "diamond",
            SaveData.Instance.diamond,
            "pad_point",
            SaveData.Instance.padPoint,
            "puzzle_star",
            SaveData.Instance.puzzleStar,
            Post.State(1),
            state1,
            Post.State(2),
            state2,
            Post.State(3),
            state3,
            "app_ver",
            23
        });
    }
}
