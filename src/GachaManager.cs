/*
 * Keeps the gacha tables downloaded from the server in static lists and draws results from them.
 * LoadGachaData requests the tables, and LoadGachaDataSuccess swaps in each non-empty list, so a
 * draw made before a successful load sees no rows. A draw has two stages. GetCategoryList groups
 * the eligible rows of one gacha by piece_id and picks one row per group by piece_weight, then
 * GetWeightId picks one group by weight. MstGachaDto decodes its packed comma-separated strings
 * into price, drop, bonus and conversion lists, each parsed on first read and then cached.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;

/// <summary>
/// ガチャマネージャ
/// </summary>
public class GachaManager : MonoBehaviour
{
    /// <summary>
    /// One row of the gacha table: weight ranks the row's piece group in the group draw,
    /// piece_weight ranks the row inside its group, and id and gacha_id default to 1.
    /// </summary>
    [Serializable]
    public class GachaData
    {
        public int weight;
        public int piece_id;
        public int piece_weight;
        public string name;
        public int item_category;
        public int item_id;
        public int item_volume;
        public int need_ver;
        public int rare;

        public int id = 1;
        public int gacha_id = 1;
    }
    /// <summary>
    /// Master settings of one gacha; several string fields are packed lists decoded by the
    /// properties below.
    /// </summary>
    [Serializable]
    public class MstGachaDto
    {
        public int id;
        public int group_id;
        public int type;
        public string name;
        public string des_top;
        public string des_window;
        public string des_button;
        public int top_image_id;
        public int gacha_image_id;
        public int step;
        public int cycle;
        public int movie;
        public string price;
        public string data;
        public string bonus;
        public string convert_rate;
        public string convert_item_rate;
        public int need_ver;
        public string start_datetime;
        public string finish_datetime;
        public int user_step;
        public int user_cycle;
        public string next_datetime;
        DateTime nextDatetime;

        /// <summary>
        /// These four getters turn the escaped sequences backslash-n and backslash-t into a real
        /// newline and tab before localizing; a null field throws.
        /// </summary>
        public string GetName()
        {
            return Localization.GetLanguageText(name.Replace("\\n", "\n").Replace("\\t", "\t"));
        }
        public string GetDesTop()
        {
            return Localization.GetLanguageText(des_top.Replace("\\n", "\n").Replace("\\t", "\t"));
        }
        public string GetDesWindow()
        {
            return Localization.GetLanguageText(des_window.Replace("\\n", "\n").Replace("\\t", "\t"));
        }
        public string GetDesButton()
        {
            return Localization.GetLanguageText(des_button.Replace("\\n", "\n").Replace("\\t", "\t"));
        }

        /// <summary>
        /// Parsed once from next_datetime and cached, with the default DateTime serving as the
        /// not-yet-parsed marker, so a parsed value equal to DateTime.MinValue is parsed again on
        /// every read. DateTime.Parse throws on a null or malformed string.
        /// </summary>
        public DateTime NextDatetime
        {
            get
            {
                if (nextDatetime == default(DateTime))
                {
                    nextDatetime = DateTime.Parse(next_datetime);
                }
                return nextDatetime;
            }
        }

        /// <summary>
        /// Once built the cache is returned as is, so later changes to price are not seen.
        /// </summary>
        List<BuyManager.Item> _priceData = null;
        /// <summary>
        /// Each comma-separated entry of price becomes a BuyManager.Item; entries that Item.Create
        /// rejects are dropped and the rest keep their order.
        /// </summary>
        public List<BuyManager.Item> priceData
        {
            get
            {
                if (_priceData != null)
                {
                    return _priceData;
                }
                _priceData = new List<BuyManager.Item>();
                var splits = price.Split(',');
                if (splits == null || splits.Length <= 0)
                {
                    return _priceData;
                }
                for (int i = 0, length = splits.Length; i < length; i++)
                {
                    var item = BuyManager.Item.Create(splits[i]);
                    if (item != null)
                    {
                        _priceData.Add(item);
                    }
                }

                return _priceData;

            }
        }
        /// <summary>
        /// Returns the first price the player can pay, meaning the owned count of that item is at
        /// least itemVolume. If none is payable it returns the last entry, and null when the list
        /// is empty. Example: prices gem 300 then ticket 1; owning 100 gems and 2 tickets gives the
        /// ticket, and owning neither still gives the ticket.
        /// </summary>
        public BuyManager.Item GetCurrentPriceData()
        {
            BuyManager.Item buyItem = null;
            List<BuyManager.Item> list = priceData;
            for(int i = 0, length = list.Count; i < length; i++)
            {
                buyItem = list[i];
                if (buyItem.itemVolume <= BuyManager.GetPossesionNum(buyItem.itemCategory, buyItem.itemId))
                {
                    break;
                }
            }
            return buyItem;
        }

        List<DropData> _dropData = null;
        /// <summary>
        /// Built from data the same way priceData is built from price: one DropData per
        /// comma-separated entry, with invalid entries skipped.
        /// </summary>
        public List<DropData> dropData {
            get {
                if (_dropData != null)
                {
                    return _dropData;
                }
                _dropData = new List<DropData>();
                var splits = data.Split(',');
                if (splits == null || splits.Length <= 0)
                {
                    return _dropData;
                }
                for (int i = 0, length = splits.Length; i < length; i++)
                {
                    var drop = DropData.Create(splits[i]);
                    if(drop != null)
                    {
                        _dropData.Add(drop);
                    }
                }
                return _dropData;

            }
        }
        public class DropData
        {
            public int count;
            public Type type;
            public int tblGachaId;

            public enum Type {
                Gacha,
                Select,
            }

            /// <summary>
            /// Example: "10_Gacha_5" gives count 10, type Gacha and tblGachaId 5, and the type is
            /// matched case-insensitively. Fewer than three parts, an unknown type or a non-integer
            /// number yields null; parts after the third are ignored.
            /// </summary>
            public static DropData Create(string data)
            {
                if(string.IsNullOrEmpty(data))
                {
                    return null;
                }
                var splits = data.Split('_');
                if(splits == null || splits.Length < 3)
                {
                    return null;
                }
                try
                {
                    var count = int.Parse(splits[0]);
                    var tblGgachaId = int.Parse(splits[2]);
                    Type type;
                    switch (splits[1].ToLower())
                    {
                        case "gacha":
                            type = Type.Gacha;
                            break;
                        case "select":
                            type = Type.Select;
                            break;
                        default:
                            return null;
                    }
                    return new DropData()
                    {
                        count = count,
                        tblGachaId = tblGgachaId,
                        type = type
                    };
                }
                catch
                {
                    return null;
                }

            }

        }
        /// <summary>
        /// Sums all drop counts, so "10_gacha_5,1_select_7" gives 11. The first call triggers
        /// parsing through dropData.
        /// </summary>
        public int GetDropCount()
        { 
            int result = 0;
            for (int i = 0, length = dropData.Count; i < length; i++)
            {
                result += dropData[i].count;
            }
            return result;
        }

        List<ConvertRate> _convertRate;
        /// <summary>
        /// Parses convert_rate entries of the form "rare_volume" and sorts them by rare, highest
        /// first, which ConvertToPadPoint relies on. An empty field gives an empty list. List.Sort
        /// is not stable, so entries with equal rare may come out in any order.
        /// </summary>
        public List<ConvertRate> convertRate
        {
            get
            {
                if (_convertRate != null)
                {
                    return _convertRate;
                }
                _convertRate = new List<ConvertRate>();
                if(string.IsNullOrEmpty(convert_rate))
                {
                    return _convertRate;
                }
                var splits = convert_rate.Split(',');
                if (splits == null || splits.Length <= 0)
                {
                    return _convertRate;
                }
                for (int i = 0, length = splits.Length; i < length; i++)
                {
                    var rate = ConvertRate.Create(splits[i]);
                    if (rate != null)
                    {
                        _convertRate.Add(rate);
                    }
                }

                _convertRate.Sort((a, b) =>
                {
                    if(a.rare > b.rare)
                    {
                        return -1;
                    }
                    if(a.rare < b.rare)
                    {
                        return 1;
                    }
                    return 0;
                });
                return _convertRate;
            }
        }
        /// <summary>
        /// Returns the volume of the highest rare threshold not above rare. Example: with entries
        /// 5_100, 3_20 and 1_5, rare 4 skips 5 and returns 20, while rare 0 matches nothing and
        /// returns -1.
        /// </summary>
        public int ConvertToPadPoint(int rare)
        {
            for(int i = 0, length = convertRate.Count; i < length; i++)
            {
                if(convertRate[i].rare <= rare)
                {
                    return convertRate[i].volume;
                }
            }
            return -1;
        }
        public class ConvertRate
        {
            public int rare;
            public int volume;
            /// <summary>
            /// Needs at least two underscore-separated integers. A missing part or a parse failure
            /// throws inside the try and returns null; extra parts are ignored.
            /// </summary>
            public static ConvertRate Create(string data)
            {
                if (string.IsNullOrEmpty(data))
                {
                    return null;
                }
                try
                {
                    var splits = data.Split('_');
                    var rare = int.Parse(splits[0]);
                    var volume = int.Parse(splits[1]);
                    return new ConvertRate(){
                        rare = rare,
                        volume = volume,
                    };
                } catch
                {
                    return null;
                }
            }
        }

        List<ConvertItemRate> _convertItemRate;
        /// <summary>
        /// Entries have the form "pieceIds/item", with piece ids joined by &amp;. Unlike
        /// convertRate this list keeps source order, so the first matching entry wins in
        /// ConvertToItem.
        /// </summary>
        public List<ConvertItemRate> convertItemRate {
            get {
                if (_convertItemRate != null) {
                    return _convertItemRate;
                }
                _convertItemRate = new List<ConvertItemRate>();
                if (string.IsNullOrEmpty(convert_item_rate)) {
                    return _convertItemRate;
                }
                var splits = convert_item_rate.Split(',');
                if (splits == null || splits.Length <= 0) {
                    return _convertItemRate;
                }
                for (int i = 0, length = splits.Length; i < length; i++) {
                    var rate = ConvertItemRate.Create(splits[i]);
                    if (rate != null) {
                        _convertItemRate.Add(rate);
                    }
                }

                return _convertItemRate;
            }
        }
        /// <summary>
        /// Returns the item of the first entry that lists pieceId. If none does, the fallback below
        /// picks the entry holding the smallest piece id of all, keeping the first one on ties, and
        /// returns null only when the list is empty. Example: "2&amp;5/A,1/B" with pieceId 9 falls
        /// back to B, the owner of id 1.
        /// </summary>
        public BuyManager.Item ConvertToItem(int pieceId)
        {
            for (int i = 0, length = convertItemRate.Count; i < length; i++) {
                if (convertItemRate[i].pieceIdList.Contains(pieceId)) {
                    return convertItemRate[i].item;
                }
            }

            // パチスロ隠し機能
            int minPieceId = 0;
            BuyManager.Item returnItem = null;
            for (int i = 0, length = convertItemRate.Count; i < length; i++) {
                for(int n = 0, nLength = convertItemRate[i].pieceIdList.Count; n < nLength; n++)
                {
                    if (returnItem == null || minPieceId > convertItemRate[i].pieceIdList[n])
                    {
                        returnItem = convertItemRate[i].item;
                        minPieceId = convertItemRate[i].pieceIdList[n];
                    }
                }
            }
            return returnItem;
        }

        public class ConvertItemRate
        {
            public List<int> pieceIdList;
            public BuyManager.Item item;

            /// <summary>
            /// Piece ids that fail to parse are skipped, so "3&amp;x&amp;4" keeps 3 and 4. The
            /// entry is rejected when no slash part follows, when no id survives, or when
            /// BuyManager.Item.Create refuses the item text. Text after a second slash is ignored.
            /// </summary>
            public static ConvertItemRate Create(string data)
            {
                if (string.IsNullOrEmpty(data))
                {
                    return null;
                }
                try
                {
                    var splits = data.Split('/');
                    if(splits == null || splits.Length < 2)
                    {
                        return null;
                    }
                    var pieceStrArr = splits[0].Split('&');
                    if (pieceStrArr == null || pieceStrArr.Length == 0)
                    {
                        return null;
                    }
                    var pieceIdList = new List<int>();
                    for (int i = 0, length = pieceStrArr.Length; i < length; i++) {
                        int pieceId = 0;
                        if (int.TryParse(pieceStrArr[i], out pieceId)) {
                            pieceIdList.Add(pieceId);
                        }
                    }
                    if(pieceIdList.Count == 0)
                    {
                        return null;
                    }
                    var item = BuyManager.Item.Create(splits[1]);
                    if(item == null)
                    {
                        return null;
                    }
                    return new ConvertItemRate(){
                        pieceIdList = pieceIdList,
                        item = item,
                    };
                }
                catch
                {
                    return null;
                }
            }
        }

        List<BuyManager.Item> _bonusData = null;

        /// <summary>
        /// Uses the same parsing and caching as priceData, applied to bonus.
        /// </summary>
        public List<BuyManager.Item> bonusData {
            get {
                if (_bonusData != null) {
                    return _bonusData;
                }
                _bonusData = new List<BuyManager.Item>();
                string[] splits = bonus.Split(',');
                if (splits == null || splits.Length <= 0) {
                    return _bonusData;
                }
                for (int i = 0, length = splits.Length; i < length; i++) {
                    var item = BuyManager.Item.Create(splits[i]);
                    if (item != null) {
                        _bonusData.Add(item);
                    }
                }

                return _bonusData;

            }
        }
    }

    /// <summary>
    /// Collects every row that shares one piece_id. The lists are parallel, so index k of each
    /// describes the same row, and percentage holds only the first row's weight.
    /// </summary>
    [Serializable]
    public class CategoryPiece
    {
        public List<int> id = new List<int>();
        public int gacha_id = 1;
        public int piece_id = -1;
        public List<int> piece_weight = new List<int>();
        public List<BuyManager.Category> category = new List<BuyManager.Category>();
        public List<int> itemId = new List<int>();
        public List<int> itemNum = new List<int>();
        public List<int> need_ver = new List<int>();
        public List<int> rare = new List<int>();
        public float percentage;
    }

    /// <summary>
    /// Shape of the server response: gacha rows, gacha masters and versions.
    /// </summary>
    [Serializable]
    public class GachaDataList : JsonBase
    {
        public List<GachaData> gachaDataList = new List<GachaData>();
        public List<MstGachaDto> mstGachaList = new List<MstGachaDto>();
        public List<VersionDto> versionList;
    }

    public const int RouletteId = 1;
    /// <summary>
    /// Only ever set to true, in LoadGachaDataSuccess, so a later load without roulette rows leaves
    /// it true.
    /// </summary>
    public static bool IsRoulette = false;
    static List<GachaData> dataList = new List<GachaData>();
    public static List<MstGachaDto> MstList = new List<MstGachaDto>();
    public static List<VersionDto> VersionList = new List<VersionDto>();

    /// <summary>
    /// Requests all gacha tables for this user, passing generate_id and an os value of 0; the
    /// result goes to LoadGachaDataSuccess.
    /// </summary>
    public static void LoadGachaData()
    {
        new JsonController<GachaDataList>(Url.Gacha("LoadGachaDataList"), LoadGachaDataSuccess, null,
        "generate_id", MainManager.User.GenerateId,
        "os", 0);
    }

    public static void LoadGachaDataSuccess(GachaDataList jo)
    {
        GachaDataList jsonObjects = jo;

        // A response without gacha rows is ignored entirely, so the master and version lists also
        // stay as they were.
        if (jsonObjects == null || jsonObjects.gachaDataList == null || jsonObjects.gachaDataList.Count <= 0)
        {
            return;
        }

        // gachaDataList
        if (jsonObjects.gachaDataList != null && jsonObjects.gachaDataList.Count > 0)
        {
            // The old list is cleared in place before the reference is swapped, so code still
            // holding the previous list sees it empty.
            if (dataList != null || dataList.Count > 0)
            {
                dataList.Clear();
            }
            dataList = jsonObjects.gachaDataList;
        }

        // mstgachaList
        if (jsonObjects.mstGachaList != null && jsonObjects.mstGachaList.Count > 0)
        {
            if (MstList != null || MstList.Count > 0)
            {
                MstList.Clear();
            }
            MstList = jsonObjects.mstGachaList;
        }

        // versionList
        if (jsonObjects.versionList != null && jsonObjects.versionList.Count > 0)
        {
            if (VersionList != null || VersionList.Count > 0)
            {
                VersionList.Clear();
            }
            VersionList = jsonObjects.versionList;
        }

        // rouletteIs/NotRoulette
        for (int i = 0, length = dataList.Count; i < length; i++)
        {
            if (dataList[i].gacha_id == RouletteId)
            {
                IsRoulette = true;
                break;
            }
        }
    }

    /// <summary>
    /// Picks one row per piece group, then one group by weight. It needs at least one eligible row:
    /// with an empty list GetWeightId returns -1 and the indexer throws.
    /// </summary>
    public static GachaData GetGachaData(int gachaId)
    {
        // ガチャを行うカテゴリを取得
        System.Collections.Generic.List<GachaData> categoryList = GetCategoryList(gachaId);
        // 取得カテゴリのピースをカテゴボ毎の重み付けでランダム
        return categoryList[GetWeightId(categoryList)];
    }

    /// <summary>
    /// 引くことができるカテゴリのリストを返す
    /// </summary>
    /// <param name="gachaId"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<GachaData> GetCategoryList(int gachaId)
    {
        // 抽選を行うカテゴリのリスト
        var returnList = new System.Collections.Generic.List<GachaData>();
        // Eligible rows belong to gachaId, have need_ver at most 23 and have a positive piece_id;
        // GetGachaDataList uses the same filter.
        if (dataList != null && dataList.Count > 0)
        {
            GachaData gachaData = null;
            System.Collections.Generic.List<CategoryPiece> list = new System.Collections.Generic.List<CategoryPiece>();
            for (int i = 0, length = dataList.Count; i < length; i++)
            {
                if (dataList[i] == null || gachaId != dataList[i].gacha_id
                    || dataList[i].need_ver > 23
                    || dataList[i].piece_id <= 0)
                {
                    continue;
                }
                var categoryPiece = new CategoryPiece();
                int findIndex = -1;
                // A linear search for an existing group with this piece_id, so groups keep the
                // order in which their first row appears.
                for (int l = 0, listLength = list.Count; l < listLength; l++)
                {
                    if (list[l] == null)
                    {
                        continue;
                    }
                    if (dataList[i].piece_id == list[l].piece_id)
                    {
                        findIndex = l;
                        break;
                    }
                }
                if (findIndex == -1)
                {
                    categoryPiece.id.Add(dataList[i].id);
                    categoryPiece.gacha_id = dataList[i].gacha_id;
                    categoryPiece.piece_id = dataList[i].piece_id;
                    categoryPiece.piece_weight.Add(dataList[i].piece_weight);
                    categoryPiece.category.Add((BuyManager.Category)dataList[i].item_category);
                    categoryPiece.itemId.Add(dataList[i].item_id);
                    categoryPiece.itemNum.Add(dataList[i].item_volume);
                    categoryPiece.need_ver.Add(dataList[i].need_ver);
                    categoryPiece.rare.Add(dataList[i].rare);
                    // The group's weight comes from its first row only, and weights on later rows
                    // of the same piece are not used.
                    categoryPiece.percentage = dataList[i].weight;
                    list.Add(categoryPiece);
                } else
                {
                    list[findIndex].id.Add(dataList[i].id);
                    list[findIndex].piece_weight.Add(dataList[i].piece_weight);
                    list[findIndex].category.Add((BuyManager.Category)dataList[i].item_category);
                    list[findIndex].itemId.Add(dataList[i].item_id);
                    list[findIndex].itemNum.Add(dataList[i].item_volume);
                    list[findIndex].need_ver.Add(dataList[i].need_ver);
                    list[findIndex].rare.Add(dataList[i].rare);
                }
            }

            for (int l = 0, pLength = list.Count; l < pLength; l++)
            {
                if (list[l] == null)
                {
                    continue;
                }
                int pieceWeight = 0;
                if(list == null || list.Count <= l)
                {
                    return new List<GachaData>();
                }
                // Weighted pick inside the group. Random.Range with ints excludes the upper bound,
                // so each test draws from 0 to remaining-1, and the remaining weight shrinks after
                // each miss; row k is therefore chosen with probability piece_weight[k] over the
                // total. Example: weights 1 and 3 give the first row only on a draw of 0 (1 in 4),
                // and otherwise the second is certain. If every weight is 0, no test passes and
                // pieceNum stays 0.
                for (int pW = 0, pWLength = list[l].piece_weight.Count; pW < pWLength; pW++)
                {
                    pieceWeight += list[l].piece_weight[pW];
                }

                int pieceNum = 0;
                for (int pW = 0, pWLength = list[l].piece_weight.Count; pW < pWLength; pW++)
                {
                    if (list[l].piece_weight[pW] > UnityEngine.Random.Range(0, pieceWeight))
                    {
                        pieceNum = pW;
                        break;
                    }

                    pieceWeight -= list[l].piece_weight[pW];
                }

                // Weight is the group's weight for the group draw, the other fields come from the
                // picked row, and the result holds one entry per distinct piece_id.
                gachaData = new GachaData();
                gachaData.id = list[l].id[pieceNum];
                gachaData.gacha_id = gachaId;
                gachaData.piece_id = list[l].piece_id;
                gachaData.item_category = (int)list[l].category[pieceNum];
                gachaData.item_id = list[l].itemId[pieceNum];
                gachaData.item_volume = list[l].itemNum[pieceNum];
                gachaData.weight = (int)list[l].percentage;
                gachaData.need_ver = list[l].need_ver[pieceNum];
                gachaData.rare = list[l].rare[pieceNum];

                returnList.Add(gachaData);
            }
        }
        return returnList;
    }

    /// <summary>
    /// 重み付けされたリストの中から、ランダムで当該する重みのindex値を返す
    /// </summary>
    /// <param name="categoryList"></param>
    /// <returns></returns>
    public static int GetWeightId(System.Collections.Generic.List<GachaData> categoryList)
    {
        // 重みの合計値の取得
        int maxWeight = 0;
        // Uses the same shrinking-total scheme as the row pick in GetCategoryList, over weight and
        // skipping null entries. Example: weights 10, 30 and 60 give index 0 with chance 10/100,
        // index 1 with 30/100 and index 2 with 60/100.
        for (int j = 0, jlength = categoryList.Count; j < jlength; j++)
        {
            if (categoryList[j] == null)
            {
                continue;
            }
            maxWeight += categoryList[j].weight;
        }


        for (int j = 0, jlength = categoryList.Count; j < jlength; j++)
        {
            if (categoryList[j] == null)
            {
                continue;
            }
            if (categoryList[j].weight > UnityEngine.Random.Range(0, maxWeight))
            {
                return j;
            }

            maxWeight -= categoryList[j].weight;
        }

        // Reached when no test passes, as with all weights 0; an empty list gives -1 here.
        return categoryList.Count - 1;
    }

    /// <summary>
    /// 指定したガチャデータを返す
    /// </summary>
    /// <param name="gachaId"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<GachaData> GetGachaDataList(int gachaId)
    {
        // Returns the eligible rows ungrouped. The entries are the same objects as in dataList, so
        // editing them changes the loaded table.
        var returnList = new System.Collections.Generic.List<GachaData>();
        for (int i = 0, iLength = dataList.Count; i < iLength; i++)
        {
            if (dataList[i] == null || gachaId != dataList[i].gacha_id
                || dataList[i].need_ver > 23
                || dataList[i].piece_id <= 0)
            {
                continue;
            }
            returnList.Add(dataList[i]);
        }

        return returnList;
    }


}
