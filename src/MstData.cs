using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static tables and constants shared by the whole process. The AddSrv methods change the lists in
/// place, so every lookup sees server rows from the moment they are applied.
/// </summary>
public class MstData
{
    /// <summary>
    /// The enum values 0 to 2 are not the raw category numbers 1 to 4 stored in the tables. Convert
    /// with GetBuildingCategory and GetMstBuildingFromCategory, never by casting.
    /// </summary>
    public enum BuildingCategory
    {
        Toy = 0,         // おもちゃ
        Furniture = 1,  // 家具
        Interior = 2,    // 内装
        /// <summary>
        /// Also the result of GetBuildingCategory for a raw category it does not know.
        /// </summary>
        Max
    }

    /// <summary>
    /// Seconds per hour. The skip-cost functions divide the remaining seconds by this to count
    /// hours.
    /// </summary>
    public const int Hour = 3600;
    #region 猫猫ポイント関連

    /// <summary>
    /// マーケットのURL
    /// </summary>
    public const string MarketURL = "market://details?id=com.obveza.catdays";
    /// <summary>
    /// 猫の種類の最大所持数(エラー対応)
    /// </summary>
    public const int CatTypeCapacityMax = 10;
    /// <summary>
    /// 着せ替えの種類の最大所持数(「もうもちです」用)
    /// </summary>
    public const int DressTypeCapacityMax = 10;

    /// <summary>
    /// お見合いにかかる秒
    /// </summary>
    public const int CouplingTime = 1 * 24 * 60 * 60;
    /// <summary>
    /// お見合いのスキップで必要なダイヤ
    /// </summary>
    public const int CouplingSkipDiamond = 5;

    /// <summary>
    /// 通常1匹の売却で入手する猫ポイント
    /// </summary>
    public const int CatSalePrice = 1;

    /// <summary>
    /// 子猫が大人になるまでの秒
    /// </summary>
    public const int BabyGrowthTime = 7 * 24 * 60 * 60;

    #endregion

    #region ライフ関連

    /// <summary>
    /// ライフの最大値
    /// </summary>
    public const int LifeMax = 20;
    /// <summary>
    /// 1ライフが回復する秒数
    /// </summary>
    public const float LifeAddTime = 5 * 60;

    /// <summary>
    /// A material at this charm adds 50 / 10 = 5 in GetPolishAddValue.
    /// </summary>
    public const int MaxCharm = 50;

    #endregion

    #region パーツ・パッド所持関連

    /// <summary>
    /// 建物の1個ごとの最大所持数
    /// </summary>
    public const int MaxPossesionBuilding = 10;
    /// <summary>
    /// 壁と床の1個ごとの最大所持数
    /// </summary>
    public const int MaxPossesionWallAndFloor = 1;

    #endregion

    #region ハート関連

    /// <summary>
    /// ハートの最大値
    /// </summary>
    public const int HeartMax = 10;
    /// <summary>
    /// 1ハートが回復する秒数
    /// </summary>
    public const float HeartAddTime = 20 * 60;

    #endregion

    #region ストーリーコンテスト

    public const int BombPrice = 10;
    public const int CrossPrice = 10;
    public const int RainbowPrice = 13;
    /// <summary>
    /// シャッフルの値段
    /// </summary>
    public const int ShufflePrice = 15;

    /// <summary>
    /// 削除アイテムの値段
    /// </summary>
    public const int HammerPrice = 15;
    /// <summary>
    /// 色削除アイテムの値段
    /// </summary>
    public const int ColorHammerPrice = 20;
    #endregion

    #region ひもあて

    /// <summary>
    /// 続きからスキップするときに必要なダイヤ
    /// </summary>
    public const int ContinuePrice = 15;

    /// <summary>
    /// ルーレットのスキップで1時間ごとに必要なダイヤ
    /// </summary>
    public const int RouletteShorter = 5;
    /// <summary>
    /// 回転完了までの時間
    /// </summary>
    public const int RouletteTime = 8 * 60 * 60;

    /// <summary>
    /// 4 * 60 * 60 = 14400, written in the same hours-to-seconds form as RouletteTime.
    /// </summary>
    public const int HeartVideoTime = 4 * 60 * 60;

    #endregion

    #region 広告

    /// <summary>
    /// ネコ写真撮影時に入手できるネコPaD量
    /// </summary>
    public const int CaptureStudioReward = 1;
    /// <summary>
    /// The cap is ShareStudioRewardLimit (10), which is not a multiple of 3. The last grant before
    /// the cap therefore cannot land on it exactly.
    /// </summary>
    public const int ShareStudioReward = 3;
    /// <summary>
    /// ネコ大図鑑時に入手できるネコPaD量
    /// </summary>
    public const int ShareAlbumReward = 3;
    /// <summary>
    /// 最強のネココンテスト・パズル選択時に入手できるネコPaD量
    /// </summary>
    public const int SharePuzzleReward = 3;
    /// <summary>
    /// ドロップアイテム獲得時に入手できるネコPaD量
    /// </summary>
    public const int ShareDropReward = 3;
    /// <summary>
    /// ネコプロフィール時に入手できるネコPaD量
    /// </summary>
    public const int ShareProfileReward = 1;
    /// <summary>
    /// The cap is ShareContestCaptureRewardLimit (5). If it counts the amount, as the other limits'
    /// summaries say, five grants of 1 reach it.
    /// </summary>
    public const int ShareContestCaptureReward = 1;
    /// <summary>
    /// Against ShareContestResultRewardLimit (10), three grants of 3 make 9, and a fourth would
    /// pass the cap.
    /// </summary>
    public const int ShareContestResultReward = 3;
    /// <summary>
    /// ネコ写真撮影時に入手できるネコPaD量の上限
    /// </summary>
    public const int CaptureStudioRewardLimit = 5;
    public const int ShareStudioRewardLimit = 10;
    /// <summary>
    /// ネコ大図鑑時に入手できるネコPaD量の上限
    /// </summary>
    public const int ShareAlbumRewardLimit = 3;
    /// <summary>
    /// 最強のネココンテスト・パズル選択時に入手できるネコPaD量の上限
    /// </summary>
    public const int SharePuzzleRewardLimit = 5;
    /// <summary>
    /// ネコプロフィール時に入手できるネコPaD量の上限
    /// </summary>
    public const int ShareProfileRewardLimit = 3;
    public const int ShareContestCaptureRewardLimit = 5;
    public const int ShareContestResultRewardLimit = 10;

    #endregion

    #region ネコパッドポイント

    /// <summary>
    /// 30分早くする必要ねこパッドポイント
    /// </summary>
    public const int Boost30Price = 35;

    /// <summary>
    /// 60分早くする必要ねこパッドポイント
    /// </summary>
    public const int Boost60Price = 65;

    #endregion

    #region ネコもっちり変換

    /// <summary>
    /// GetConvertPadPoint gives 2, 4 or 6 per building. If this caps the running total, five
    /// rarity-3 conversions reach it exactly, while rarity-2 conversions land on 28 and then
    /// overshoot.
    /// </summary>
    public const int ConvertPadPointLimit = 30;
    public const int DressUpConvertPoint = 4;
    public const int CatConvertDiamond = 3;
    public const int ConvertDiamondLimit = 3;

    #endregion
    #region ダイヤ変換
    public const int ConvertDiamond = 1;
    #endregion

    public const int UseFriendCountMax = 30;

    /// <summary>
    /// The cost is CouplingSkipDiamond for every started hour of remaining time. Examples: 0 to
    /// 3599 seconds cost 5, 3600 costs 10, and a full CouplingTime of 86400 costs (24 + 1) * 5 =
    /// 125. Division truncates toward zero, so -1 to -3599 still cost 5 and -3600 costs 0.
    /// </summary>
    public static int GetCouplingSkipDiamondNum(int time)
    {
        int hourTime = time / MstData.Hour;
        // The +1 also charges an extra hour when time lands exactly on an hour boundary: 7200
        // seconds is billed as 3 hours, not 2.
        hourTime = hourTime + 1;
        return MstData.CouplingSkipDiamond * hourTime;
    }

    /// <summary>
    /// Same formula with RouletteShorter. A full RouletteTime of 28800 seconds costs (8 + 1) * 5 =
    /// 45, and 1 second left still costs 5.
    /// </summary>
    public static int GetRouletteSkipDiamondNum(int time)
    {
        int hourTime = time / MstData.Hour;
        hourTime = hourTime + 1;
        return MstData.RouletteShorter * hourTime;
    }

    /// <summary>
    /// Rarities 1, 2 and 3 give 2, 4 and 6 points. Any other rarity gives 0, and so does an id with
    /// no row, without throwing.
    /// </summary>
    public static int GetConvertPadPoint(int mstId)
    {
        MstBuilding mstBuilding = GetMstBuilding(mstId);
        if (mstBuilding == null)
        {
            return 0;
        }

        switch (mstBuilding.rare)
        {
            case 1: return 2;
            case 2: return 4;
            case 3: return 6;
        }
        return 0;
    }

    /// <summary>
    /// Returns true when the text has at least one character that is neither a half-width space nor
    /// the ideographic space U+3000, so true means the text has content. An empty string or one
    /// made only of those spaces returns false. Tabs and line breaks count as content. Null text
    /// throws on Length.
    /// </summary>
    public static bool CheckEmptyString(string text)
    {
        for (int i = 0, n = text.Length; i < n; i++)
        {
            if (text[i].ToString() != " ")
            {
                if (text[i].ToString() != "　")
                {
                    // Stops at the first character that is not a space, so only a prefix of spaces
                    // is scanned.
                    return true;
                }
            }
        }
        return false;
    }

    public static bool CheckAnimationFurniture(MstBuilding mstBuilding)
    {
        // The 1 tested here is the raw category number, which GetBuildingCategory maps to Toy. It
        // is not BuildingCategory.Furniture, although that enum value is also 1. Only types 1 to 8
        // of that category match. A null argument throws NullReferenceException.
        return mstBuilding.category == 1 && (mstBuilding.type == 1 || mstBuilding.type == 2 || mstBuilding.type == 3 || mstBuilding.type == 4 || mstBuilding.type == 5 || mstBuilding.type == 6 || mstBuilding.type == 7 || mstBuilding.type == 8);
    }
    /// <summary>
    /// 2020/01/29 もっちりポイントの計算式変更...すべて+１補正
    /// </summary>
    public static int GetPolishAddValue(MstBuilding growth, MstBuilding material, int materialCharm)
    {
        // Start at 1, add 1 when the elements match, add 2 for material rarity 2 or 4 for rarity
        // 3, then add materialCharm / 10 with integer division. Any other rarity adds nothing.
        // Example: same element, rarity 3 and charm 25 give 1 + 1 + 4 + 2 = 8. Different element,
        // rarity 1 and charm 9 give 1. Both building arguments must be non-null.
        int value = 1;

        //属性が一緒なら属性補正
        if (growth.element == material.element)
        {
            value++;
        }

        //素材のレアによって補正
        if (material.rare == 2)
        {
            value = value + 2;
        }
        else if (material.rare == 3)
        {
            value = value + 4;
        }

        //素材のネコもっちりによって補正
        value = value + (materialCharm / 10);

        // A material charm of MaxCharm (50) adds 5, so same element, rarity 3 and charm 50 give
        // 11. Charm from -9 to 9 adds 0 because of truncation.
        return value;
    }

    /// <summary>
    /// Turns the raw category numbers in the tables (1 to 4) into the enum, whose values are 0 to
    /// 2, so never cast between the two. 3 and 4 both become Interior. Any other value returns Max,
    /// which callers must treat as no category.
    /// </summary>
    public static BuildingCategory GetBuildingCategory(int category)
    {
        switch (category)
        {
            case 1: return BuildingCategory.Toy;
            case 2: return BuildingCategory.Furniture;
            case 3:
            case 4: return BuildingCategory.Interior;
        }
        return BuildingCategory.Max;
    }

    /// <summary>
    /// This is the reverse of GetBuildingCategory, and Interior expands to raw 3 and 4. Max or any
    /// other value leaves categoryList empty, so the result is an empty list, never null. The list
    /// itself is new, but its elements are the same objects held in BuildingList.
    /// </summary>
    public static List<MstBuilding> GetMstBuildingFromCategory(BuildingCategory category)
    {
        List<int> categoryList = new List<int>();
        switch (category)
        {
            case BuildingCategory.Toy:
                {
                    categoryList.Add(1);
                }
                break;

            case BuildingCategory.Furniture:
                {
                    categoryList.Add(2);
                }
                break;

            case BuildingCategory.Interior:
                {
                    categoryList.Add(3);
                    categoryList.Add(4);
                }
                break;
        }

        List<MstBuilding> list = new List<MstBuilding>();
        for (int i = 0, n = BuildingList.Count; i < n; i++)
        {
            if (categoryList.Contains(BuildingList[i].category))
            {
                list.Add(BuildingList[i]);
            }
        }
        return list;
    }

    public static List<MstBuilding> GetMstBuildingFromCategoryAndType(BuildingCategory category, int type)
    {
        List<MstBuilding> list = GetMstBuildingFromCategory(category);

        List<MstBuilding> returnList = new List<MstBuilding>();
        for (int i = 0, n = list.Count; i < n; i++)
        {
            if (list[i].type == type)
            {
                returnList.Add(list[i]);
            }
        }
        return returnList;
    }

    public static List<MstBuilding> GetMstBuildingFromEventId(int eventId)
    {
        List<MstBuilding> list = new List<MstBuilding>();
        for (int i = 0, n = BuildingList.Count; i < n; i++)
        {
            if (BuildingList[i].eventId == eventId)
            {
                list.Add(BuildingList[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Collects rows with newFlag above 0 and sorts them by newFlag descending, then id ascending,
    /// so the highest flag comes first. With unique ids the comparator gives a total order, so the
    /// instability of List.Sort does not change the result.
    /// </summary>
    public static List<MstBuilding> GetNewMstBuilding()
    {
        List<MstBuilding> list = new List<MstBuilding>();
        for (int i = 0, n = BuildingList.Count; i < n; i++)
        {
            if (BuildingList[i].newFlag > 0)
            {
                list.Add(BuildingList[i]);
            }
        }

        // NewフラグでソートしてIdでソートする
        list.Sort((a, b) =>
        {
            if (a.newFlag > b.newFlag)
            {
                return -1;
            }
            if (a.newFlag < b.newFlag)
            {
                return 1;
            }
            if (a.id < b.id)
            {
                return -1;
            }
            if (a.id > b.id)
            {
                return 1;
            }
            return 0;
        });
        return list;
    }

    public static int GetNewMstBuildingVersion()
    {
        List<MstBuilding> newMstBuildingList = GetNewMstBuilding();
        if (newMstBuildingList == null || newMstBuildingList.Count == 0)
        {
            return 0;
        }
        // After the descending sort, the first element holds the highest newFlag in the table.
        // With no flagged rows the result is 0.
        return newMstBuildingList[0].newFlag;
    }

    /// <summary>
    /// A linear scan that returns the first row with this id, or null.
    /// </summary>
    public static MstBuilding GetMstBuilding(int id)
    {
        for (int i = 0, n = BuildingList.Count; i < n; i++)
        {
            if (BuildingList[i].id == id)
            {
                return BuildingList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Upserts server rows by id: a row with a matching id is replaced, and any other row is
    /// appended. Null data or a null dataList leaves the table unchanged. If dataList holds the
    /// same id twice, the later row wins, because the first one is added and the second then
    /// replaces it.
    /// </summary>
    public static void AddSrvBuilding(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstBuilding building = new MstBuilding(srvList[i]);
            // This is a linear search for each row, so applying n rows to an m-row table costs up
            // to n * m comparisons.
            int index = BuildingList.FindIndex(x => x.id == building.id);
            if (index >= 0)
            {
                // The slot gets a new object. Any MstBuilding reference taken earlier still holds
                // the old values.
                BuildingList[index] = building;
            }
            else
            {
                // Appending breaks id order in the table. This is why the last and highest lookups
                // scan for the largest key instead of taking the final element.
                BuildingList.Add(building);
            }
        }
    }

    #region 家具パーツ関係
    /// <summary>
    /// readonly fixes only the field; the AddSrv methods replace and append entries at runtime. Ids
    /// must stay unique, since every lookup returns the first match. Ids 43 to 48, 289 to 294, 301
    /// to 306 and 319 to 324 have no row, so GetMstBuilding returns null for them.
    /// </summary>
    public static readonly List<MstBuilding> BuildingList = new List<MstBuilding>
    {
            new MstBuilding(1, 1, 1, 1, "b1", 1, 0, 4000, 0, 1, 0, 1, 0, 0, 90, 1),
            new MstBuilding(2, 1, 1, 1, "b2", 2, 0, 10000, 0, 1, 8, 1, 0, 0, 180, 1),
            new MstBuilding(3, 1, 1, 1, "b3", 3, 0, 22000, 0, 1, 16, 1, 0, 0, 360, 1),
            new MstBuilding(4, 1, 1, 1, "b4", 1, 0, 4000, 0, 1, 0, 1, 0, 0, 90, 2),
            new MstBuilding(5, 1, 1, 1, "b5", 2, 0, 10000, 0, 1, -1, 1, 0, 0, 180, 2),
            new MstBuilding(6, 1, 1, 1, "b6", 3, 0, 22000, 0, 1, 16, 1, 0, 0, 360, 2),
            new MstBuilding(7, 1, 1, 1, "b7", 1, 0, 4000, 0, 1, 0, 1, 0, 0, 90, 3),
            new MstBuilding(8, 1, 1, 1, "b8", 2, 0, 10000, 0, 1, 8, 1, 0, 0, 180, 3),
            new MstBuilding(9, 1, 1, 1, "b9", 3, 0, 22000, 0, 1, 16, 1, 0, 0, 360, 3),
            new MstBuilding(10, 1, 1, 1, "b10", 1, 0, 4000, 0, 1, 0, 1, 0, 0, 90, 4),
            new MstBuilding(11, 1, 1, 1, "b11", 2, 0, 10000, 0, 1, 8, 1, 0, 0, 180, 4),
            new MstBuilding(12, 1, 1, 1, "b12", 3, 0, 22000, 0, 1, 16, 1, 0, 0, 360, 4),
            new MstBuilding(13, 1, 2, 2, "b13", 1, 1, 15, 0, 1, 6, 1, 0, 0, 120, 1),
            new MstBuilding(14, 1, 2, 2, "b14", 2, 1, 40, 0, 1, 14, 1, 0, 0, 240, 1),
            new MstBuilding(15, 1, 2, 2, "b15", 3, 1, 80, 0, 1, 22, 1, 0, 0, 480, 1),
            new MstBuilding(16, 1, 2, 2, "b16", 1, 1, 15, 0, 1, 6, 1, 0, 0, 120, 2),
            new MstBuilding(17, 1, 2, 2, "b17", 2, 1, 40, 0, 1, 14, 1, 0, 0, 240, 2),
            new MstBuilding(18, 1, 2, 2, "b18", 3, 1, 80, 0, 1, 22, 1, 0, 0, 480, 2),
            new MstBuilding(19, 1, 2, 2, "b19", 1, 1, 15, 0, 1, 6, 1, 0, 0, 120, 3),
            new MstBuilding(20, 1, 2, 2, "b20", 2, 1, 40, 0, 1, 14, 1, 0, 0, 240, 3),
            new MstBuilding(21, 1, 2, 2, "b21", 3, 1, 80, 0, 1, 22, 1, 0, 0, 480, 3),
            new MstBuilding(22, 1, 2, 2, "b22", 1, 1, 15, 0, 1, 6, 1, 0, 0, 120, 4),
            new MstBuilding(23, 1, 2, 2, "b23", 2, 1, 40, 0, 1, 14, 1, 0, 0, 240, 4),
            new MstBuilding(24, 1, 2, 2, "b24", 3, 1, 80, 0, 1, 22, 1, 0, 0, 480, 4),
            new MstBuilding(25, 1, 3, 3, "b25", 1, 2, 100, 0, 1, 0, 1, 0, 0, 130, 1),
            new MstBuilding(26, 1, 3, 3, "b26", 2, 2, 250, 0, 1, 0, 1, 0, 0, 260, 1),
            new MstBuilding(27, 1, 3, 3, "b27", 3, 2, 550, 0, 1, 0, 1, 0, 0, 520, 1),
            new MstBuilding(28, 1, 3, 3, "b28", 1, 2, 100, 0, 1, 0, 1, 0, 0, 130, 2),
            new MstBuilding(29, 1, 3, 3, "b29", 2, 2, 250, 0, 1, 0, 1, 0, 0, 260, 2),
            new MstBuilding(30, 1, 3, 3, "b30", 3, 2, 550, 0, 1, 0, 1, 0, 0, 520, 2),
            new MstBuilding(31, 1, 3, 3, "b31", 1, 2, 100, 0, 1, 0, 1, 0, 0, 130, 3),
            new MstBuilding(32, 1, 3, 3, "b32", 2, 2, 250, 0, 1, 0, 1, 0, 0, 260, 3),
            new MstBuilding(33, 1, 3, 3, "b33", 3, 2, 550, 0, 1, 0, 1, 0, 0, 520, 3),
            new MstBuilding(34, 1, 3, 3, "b34", 1, 2, 100, 0, 1, 0, 1, 0, 0, 130, 4),
            new MstBuilding(35, 1, 3, 3, "b35", 2, 2, 250, 0, 1, 0, 1, 0, 0, 260, 4),
            new MstBuilding(36, 1, 3, 3, "b36", 3, 2, 550, 0, 1, 0, 1, 0, 0, 520, 4),
            new MstBuilding(37, 1, 5, 4, "b37", 1, 1, 15, 0, 1, -1, 1, 0, 0, 130, 1, 0, 0),
            new MstBuilding(38, 1, 5, 4, "b38", 2, 1, 40, 0, 1, -1, 1, 0, 0, 260, 1, 0, 0),
            new MstBuilding(39, 1, 5, 4, "b39", 3, 1, 80, 0, 1, -1, 1, 0, 0, 520, 1, 0, 0),
            new MstBuilding(40, 1, 5, 4, "b40", 1, 1, 15, 0, 1, -1, 1, 0, 0, 130, 2, 0, 0),
            new MstBuilding(41, 1, 5, 4, "b41", 2, 1, 40, 0, 1, -1, 1, 0, 0, 260, 2, 0, 0),
            new MstBuilding(42, 1, 5, 4, "b42", 3, 1, 80, 0, 1, -1, 1, 0, 0, 520, 2, 0, 0),

            new MstBuilding(49, 2, 3, 5, "b49", 1, 0, 3000, 0, 1, 0, 2, 0, 0, 80, 1),
            new MstBuilding(50, 2, 3, 5, "b50", 2, 0, 7500, 0, 1, 8, 2, 0, 0, 160, 1),
            new MstBuilding(51, 2, 3, 5, "b51", 3, 0, 16500, 0, 1, 16, 2, 0, 0, 320, 1),
            new MstBuilding(52, 2, 3, 5, "b52", 1, 0, 3000, 0, 1, 0, 2, 0, 0, 80, 2),
            new MstBuilding(53, 2, 3, 5, "b53", 2, 0, 7500, 0, 1, 8, 2, 0, 0, 160, 2),
            new MstBuilding(54, 2, 3, 5, "b54", 3, 0, 16500, 0, 1, 16, 2, 0, 0, 320, 2),
            new MstBuilding(55, 2, 3, 5, "b55", 1, 0, 3000, 0, 1, 0, 2, 0, 0, 80, 3),
            new MstBuilding(56, 2, 3, 5, "b56", 2, 0, 7500, 0, 1, 8, 2, 0, 0, 160, 3),
            new MstBuilding(57, 2, 3, 5, "b57", 3, 0, 16500, 0, 1, 16, 2, 0, 0, 320, 3),
            new MstBuilding(58, 2, 3, 5, "b58", 1, 0, 3000, 0, 1, 0, 2, 0, 0, 80, 4),
            new MstBuilding(59, 2, 3, 5, "b59", 2, 0, 7500, 0, 1, 8, 2, 0, 0, 160, 4),
            new MstBuilding(60, 2, 3, 5, "b60", 3, 0, 16500, 0, 1, 16, 2, 0, 0, 320, 4),
            new MstBuilding(61, 2, 4, 6, "b61", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 1),
            new MstBuilding(62, 2, 4, 6, "b62", 2, 0, 7500, 0, 1, 8, 3, 0, 0, 160, 1),
            new MstBuilding(63, 2, 4, 6, "b63", 3, 0, 16500, 0, 1, 16, 3, 0, 0, 320, 1),
            new MstBuilding(64, 2, 4, 6, "b64", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 2),
            new MstBuilding(65, 2, 4, 6, "b65", 2, 0, 7500, 0, 1, 8, 3, 0, 0, 160, 2),
            new MstBuilding(66, 2, 4, 6, "b66", 3, 0, 16500, 0, 1, 16, 3, 0, 0, 320, 2),
            new MstBuilding(67, 2, 4, 7, "b67", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 3),
            new MstBuilding(68, 2, 4, 7, "b68", 2, 0, 7500, 0, 1, 8, 3, 0, 0, 160, 3),
            new MstBuilding(69, 2, 4, 7, "b69", 3, 0, 16500, 0, 1, 16, 3, 0, 0, 320, 3),
            new MstBuilding(70, 2, 4, 7, "b70", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 4),
            new MstBuilding(71, 2, 4, 7, "b71", 2, 0, 7500, 0, 1, 8, 3, 0, 0, 160, 4),
            new MstBuilding(72, 2, 4, 7, "b72", 3, 0, 16500, 0, 1, 16, 3, 0, 0, 320, 4),
            new MstBuilding(73, 2, 4, 8, "b73", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 1),
            new MstBuilding(74, 2, 4, 8, "b74", 2, 0, 7500, 0, 1, 8, 3, 0, 0, 160, 1),
            new MstBuilding(75, 2, 4, 8, "b75", 3, 0, 16500, 0, 1, 16, 3, 0, 0, 320, 1),
            new MstBuilding(76, 2, 4, 8, "b76", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 2),
            new MstBuilding(77, 2, 4, 8, "b77", 2, 0, 7500, 0, 1, 8, 3, 0, 0, 160, 2),
            new MstBuilding(78, 2, 4, 8, "b78", 3, 0, 16500, 0, 1, 16, 3, 0, 0, 320, 2),
            new MstBuilding(79, 2, 4, 8, "b79", 1, 0, 3000, 0, 1, -1, 3, 0, 0, 80, 3),
            new MstBuilding(80, 2, 4, 8, "b80", 2, 0, 7500, 0, 1, 8, 3, 0, 0, 160, 3),
            new MstBuilding(81, 2, 4, 8, "b81", 3, 0, 16500, 0, 1, 16, 3, 0, 0, 320, 3),
            new MstBuilding(82, 2, 4, 8, "b82", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 4),
            new MstBuilding(83, 2, 4, 8, "b83", 2, 0, 7500, 0, 1, 8, 3, 0, 0, 160, 4),
            new MstBuilding(84, 2, 4, 8, "b84", 3, 0, 16500, 0, 1, 16, 3, 0, 0, 320, 4),
            new MstBuilding(85, 2, 1, 9, "b85", 1, 0, 3000, 0, 1, 4, 2, 0, 0, 80, 1),
            new MstBuilding(86, 2, 1, 9, "b86", 2, 0, 7500, 0, 1, 12, 2, 0, 0, 160, 1),
            new MstBuilding(87, 2, 1, 9, "b87", 3, 0, 16500, 0, 1, -1, 2, 0, 0, 320, 1),
            new MstBuilding(88, 2, 1, 9, "b88", 1, 0, 3000, 0, 1, 4, 2, 0, 0, 80, 2),
            new MstBuilding(89, 2, 1, 9, "b89", 2, 0, 7500, 0, 1, 12, 2, 0, 0, 160, 2),
            new MstBuilding(90, 2, 1, 9, "b90", 3, 0, 16500, 0, 1, 20, 2, 0, 0, 320, 2),
            new MstBuilding(91, 2, 1, 9, "b91", 1, 0, 3000, 0, 1, 4, 2, 0, 0, 80, 3),
            new MstBuilding(92, 2, 1, 9, "b92", 2, 0, 7500, 0, 1, 12, 2, 0, 0, 160, 3),
            new MstBuilding(93, 2, 1, 9, "b93", 3, 0, 16500, 0, 1, 20, 2, 0, 0, 320, 3),
            new MstBuilding(94, 2, 1, 9, "b94", 1, 0, 3000, 0, 1, 4, 2, 0, 0, 80, 4),
            new MstBuilding(95, 2, 1, 9, "b95", 2, 0, 7500, 0, 1, 12, 2, 0, 0, 160, 4),
            new MstBuilding(96, 2, 1, 9, "b96", 3, 0, 16500, 0, 1, 20, 2, 0, 0, 320, 4),
            new MstBuilding(97, 2, 5, 10, "b97", 1, 0, 3000, 0, 1, 4, 2, 0, 0, 80, 3),
            new MstBuilding(98, 2, 5, 10, "b98", 2, 0, 7500, 0, 1, 12, 2, 0, 0, 160, 3),
            new MstBuilding(99, 2, 5, 10, "b99", 3, 0, 16500, 0, 1, 20, 2, 0, 0, 320, 3),
            new MstBuilding(100, 2, 5, 11, "b100", 1, 0, 3000, 0, 1, -1, 2, 0, 0, 80, 1),
            new MstBuilding(101, 2, 5, 11, "b101", 2, 0, 7500, 0, 1, 14, 2, 0, 0, 160, 1),
            new MstBuilding(102, 2, 5, 11, "b102", 3, 0, 16500, 0, 1, 22, 2, 0, 0, 320, 1),
            new MstBuilding(103, 2, 5, 12, "b103", 1, 0, 3000, 0, 1, 6, 2, 0, 0, 80, 2),
            new MstBuilding(104, 2, 5, 12, "b104", 2, 0, 7500, 0, 1, 14, 2, 0, 0, 160, 2),
            new MstBuilding(105, 2, 5, 12, "b105", 3, 0, 16500, 0, 1, 22, 2, 0, 0, 320, 2),
            new MstBuilding(106, 2, 5, 13, "b106", 1, 1, 10, 0, 1, 6, 2, 0, 0, 110, 3),
            new MstBuilding(107, 2, 5, 13, "b107", 2, 1, 25, 0, 1, 14, 2, 0, 0, 220, 3),
            new MstBuilding(108, 2, 5, 13, "b108", 3, 1, 55, 0, 1, 22, 2, 0, 0, 440, 3),
            new MstBuilding(109, 2, 5, 14, "b109", 1, 0, 3000, 0, 1, 6, 2, 0, 0, 80, 4),
            new MstBuilding(110, 2, 5, 14, "b110", 2, 0, 7500, 0, 1, 14, 2, 0, 0, 160, 4),
            new MstBuilding(111, 2, 5, 14, "b111", 3, 0, 16500, 0, 1, 22, 2, 0, 0, 320, 4),
            new MstBuilding(112, 2, 3, 15, "b112", 1, 0, 3000, 0, 1, 9, 2, 0, 0, 80, 1),
            new MstBuilding(113, 2, 3, 15, "b113", 2, 0, 7500, 0, 1, 17, 2, 0, 0, 160, 1),
            new MstBuilding(114, 2, 3, 15, "b114", 3, 0, 16500, 0, 1, 25, 2, 0, 0, 320, 1),
            new MstBuilding(115, 2, 3, 15, "b115", 1, 0, 3000, 0, 1, 9, 2, 0, 0, 80, 2),
            new MstBuilding(116, 2, 3, 15, "b116", 2, 0, 7500, 0, 1, 17, 2, 0, 0, 160, 2),
            new MstBuilding(117, 2, 3, 15, "b117", 3, 0, 16500, 0, 1, 25, 2, 0, 0, 320, 2),
            new MstBuilding(118, 2, 3, 15, "b118", 1, 0, 3000, 0, 1, 9, 2, 0, 0, 80, 3),
            new MstBuilding(119, 2, 3, 15, "b119", 2, 0, 7500, 0, 1, 17, 2, 0, 0, 160, 3),
            new MstBuilding(120, 2, 3, 15, "b120", 3, 0, 16500, 0, 1, 25, 2, 0, 0, 320, 3),
            new MstBuilding(121, 2, 3, 15, "b121", 1, 0, 3000, 0, 1, 9, 2, 0, 0, 80, 4),
            new MstBuilding(122, 2, 3, 15, "b122", 2, 0, 7500, 0, 1, 17, 2, 0, 0, 160, 4),
            new MstBuilding(123, 2, 3, 15, "b123", 3, 0, 16500, 0, 1, 25, 2, 0, 0, 320, 4),
            new MstBuilding(124, 2, 5, 16, "b124", 1, 1, 10, 0, 1, 12, 2, 0, 0, 110, 1),
            new MstBuilding(125, 2, 5, 16, "b125", 2, 1, 25, 0, 1, 20, 2, 0, 0, 220, 1),
            new MstBuilding(126, 2, 5, 16, "b126", 3, 1, 55, 0, 1, 28, 2, 0, 0, 440, 1),
            new MstBuilding(127, 2, 5, 17, "b127", 1, 1, 10, 0, 1, 12, 2, 0, 0, 110, 2),
            new MstBuilding(128, 2, 5, 17, "b128", 2, 1, 25, 0, 1, 20, 2, 0, 0, 220, 2),
            new MstBuilding(129, 2, 5, 17, "b129", 3, 1, 55, 0, 1, 28, 2, 0, 0, 440, 2),
            new MstBuilding(130, 2, 5, 18, "b130", 1, 0, 3000, 0, 1, 12, 2, 0, 0, 80, 3),
            new MstBuilding(131, 2, 5, 18, "b131", 2, 0, 7500, 0, 1, -1, 2, 0, 0, 160, 3),
            new MstBuilding(132, 2, 5, 18, "b132", 3, 0, 16500, 0, 1, 28, 2, 0, 0, 320, 3),
            new MstBuilding(133, 2, 5, 19, "b133", 1, 0, 3000, 0, 1, -1, 2, 0, 0, 80, 4),
            new MstBuilding(134, 2, 5, 19, "b134", 2, 0, 7500, 0, 1, 20, 2, 0, 0, 160, 4),
            new MstBuilding(135, 2, 5, 19, "b135", 3, 0, 16500, 0, 1, 28, 2, 0, 0, 320, 4),

            new MstBuilding(136, 2, 6, 20, "b136", 1, 1, 10, 1, 1, 15, 0, 0, 0, 110, 1),
            new MstBuilding(137, 2, 6, 20, "b137", 2, 1, 25, 1, 1, 23, 0, 0, 0, 220, 1),
            new MstBuilding(138, 2, 6, 20, "b138", 3, 1, 55, 1, 1, 31, 0, 0, 0, 440, 1),
            new MstBuilding(139, 2, 6, 20, "b139", 1, 1, 10, 1, 1, 15, 0, 0, 0, 110, 4),
            new MstBuilding(140, 2, 6, 20, "b140", 2, 1, 25, 1, 1, 23, 0, 0, 0, 220, 4),
            new MstBuilding(141, 2, 6, 20, "b141", 3, 1, 55, 1, 1, 31, 0, 0, 0, 440, 4),
            new MstBuilding(142, 2, 6, 21, "b142", 1, 0, 3000, 1, 1, 15, 0, 0, 0, 80, 2),
            new MstBuilding(143, 2, 6, 21, "b143", 2, 0, 7500, 1, 1, 23, 0, 0, 0, 160, 2),
            new MstBuilding(144, 2, 6, 21, "b144", 3, 0, 16500, 1, 1, 31, 0, 0, 0, 320, 2),
            new MstBuilding(145, 2, 6, 21, "b145", 1, 0, 3000, 1, 1, 15, 0, 0, 0, 80, 3),
            new MstBuilding(146, 2, 6, 21, "b146", 2, 0, 7500, 1, 1, 23, 0, 0, 0, 160, 3),
            new MstBuilding(147, 2, 6, 21, "b147", 3, 0, 16500, 1, 1, 31, 0, 0, 0, 320, 3),
            new MstBuilding(148, 2, 6, 22, "b148", 1, 1, 10, 1, 1, -1, 0, 0, 0, 110, 3),
            new MstBuilding(149, 2, 6, 22, "b149", 2, 1, 25, 1, 1, 28, 0, 0, 0, 220, 3),
            new MstBuilding(150, 2, 6, 22, "b150", 3, 1, 55, 1, 1, 36, 0, 0, 0, 440, 3),
            new MstBuilding(151, 2, 6, 22, "b151", 1, 1, 10, 1, 1, 20, 0, 0, 0, 110, 4),
            new MstBuilding(152, 2, 6, 22, "b152", 2, 1, 25, 1, 1, 28, 0, 0, 0, 220, 4),
            new MstBuilding(153, 2, 6, 22, "b153", 3, 1, 55, 1, 1, 36, 0, 0, 0, 440, 4),
            new MstBuilding(154, 2, 6, 23, "b154", 1, 1, 10, 1, 1, 20, 0, 0, 0, 110, 1),
            new MstBuilding(155, 2, 6, 23, "b155", 2, 1, 25, 1, 1, 28, 0, 0, 0, 220, 1),
            new MstBuilding(156, 2, 6, 23, "b156", 3, 1, 55, 1, 1, 36, 0, 0, 0, 440, 1),
            new MstBuilding(157, 2, 6, 23, "b157", 1, 1, 10, 1, 1, 20, 0, 0, 0, 110, 2),
            new MstBuilding(158, 2, 6, 23, "b158", 2, 1, 25, 1, 1, 28, 0, 0, 0, 220, 2),
            new MstBuilding(159, 2, 6, 23, "b159", 3, 1, 55, 1, 1, 36, 0, 0, 0, 440, 2),
            new MstBuilding(160, 2, 6, 23, "b160", 1, 1, 10, 1, 1, 20, 0, 0, 0, 110, 3),
            new MstBuilding(161, 2, 6, 23, "b161", 2, 1, 25, 1, 1, 28, 0, 0, 0, 220, 3),
            new MstBuilding(162, 2, 6, 23, "b162", 3, 1, 55, 1, 1, 36, 0, 0, 0, 440, 3),
            new MstBuilding(163, 2, 6, 23, "b163", 1, 1, 10, 1, 1, 20, 0, 0, 0, 110, 4),
            new MstBuilding(164, 2, 6, 23, "b164", 2, 1, 25, 1, 1, 28, 0, 0, 0, 220, 4),
            new MstBuilding(165, 2, 6, 23, "b165", 3, 1, 55, 1, 1, 36, 0, 0, 0, 440, 4),
            new MstBuilding(166, 2, 7, 24, "b166", 1, 0, 3000, 0, 1, 25, 0, 0, 0, 80, 1),
            new MstBuilding(167, 2, 7, 24, "b167", 2, 0, 7500, 0, 1, -1, 0, 0, 0, 160, 1),
            new MstBuilding(168, 2, 7, 24, "b168", 3, 0, 16500, 0, 1, 41, 0, 0, 0, 320, 1),
            new MstBuilding(169, 2, 7, 24, "b169", 1, 0, 3000, 0, 1, 25, 0, 0, 0, 80, 2),
            new MstBuilding(170, 2, 7, 24, "b170", 2, 0, 7500, 0, 1, 33, 0, 0, 0, 160, 2),
            new MstBuilding(171, 2, 7, 24, "b171", 3, 0, 16500, 0, 1, 41, 0, 0, 0, 320, 2),
            new MstBuilding(172, 2, 3, 25, "b172", 1, 1, 10, 0, 1, 25, 0, 0, 0, 110, 1),
            new MstBuilding(173, 2, 3, 25, "b173", 2, 1, 25, 0, 1, 33, 0, 0, 0, 220, 1),
            new MstBuilding(174, 2, 3, 25, "b174", 3, 1, 55, 0, 1, 41, 0, 0, 0, 440, 1),
            new MstBuilding(175, 2, 3, 25, "b175", 1, 1, 10, 0, 1, 25, 0, 0, 0, 110, 2),
            new MstBuilding(176, 2, 3, 25, "b176", 2, 1, 25, 0, 1, 33, 0, 0, 0, 220, 2),
            new MstBuilding(177, 2, 3, 25, "b177", 3, 1, 55, 0, 1, 41, 0, 0, 0, 440, 2),
            new MstBuilding(178, 2, 3, 25, "b178", 1, 1, 10, 0, 1, 25, 0, 0, 0, 110, 3),
            new MstBuilding(179, 2, 3, 25, "b179", 2, 1, 25, 0, 1, 33, 0, 0, 0, 220, 3),
            new MstBuilding(180, 2, 3, 25, "b180", 3, 1, 55, 0, 1, -1, 0, 0, 0, 440, 3),
            new MstBuilding(181, 2, 3, 25, "b181", 1, 1, 10, 0, 1, 25, 0, 0, 0, 110, 4),
            new MstBuilding(182, 2, 3, 25, "b182", 2, 1, 25, 0, 1, 33, 0, 0, 0, 220, 4),
            new MstBuilding(183, 2, 3, 25, "b183", 3, 1, 55, 0, 1, 41, 0, 0, 0, 440, 4),
            new MstBuilding(184, 2, 7, 26, "b184", 1, 1, 10, 0, 1, 30, 3, 0, 0, 110, 4),
            new MstBuilding(185, 2, 7, 26, "b185", 2, 1, 25, 0, 1, 38, 3, 0, 0, 220, 4),
            new MstBuilding(186, 2, 7, 26, "b186", 3, 1, 55, 0, 1, 46, 3, 0, 0, 440, 4),
            new MstBuilding(187, 2, 2, 27, "b187", 1, 2, 100, 0, 1, 30, 2, 0, 0, 130, 1),
            new MstBuilding(188, 2, 2, 27, "b188", 2, 2, 250, 0, 1, 38, 2, 0, 0, 260, 1),
            new MstBuilding(189, 2, 2, 27, "b189", 3, 2, 550, 0, 1, 46, 2, 0, 0, 520, 1),
            new MstBuilding(190, 2, 2, 27, "b190", 1, 1, 50, 0, 1, -1, 2, 0, 0, 110, 2),
            new MstBuilding(191, 2, 2, 27, "b191", 2, 1, 125, 0, 1, -1, 2, 0, 0, 220, 2),
            new MstBuilding(192, 2, 2, 27, "b192", 3, 1, 275, 0, 1, -1, 2, 0, 0, 440, 2),
            new MstBuilding(193, 2, 2, 27, "b193", 1, 2, 100, 0, 1, 30, 2, 0, 0, 130, 3),
            new MstBuilding(194, 2, 2, 27, "b194", 2, 2, 250, 0, 1, 38, 2, 0, 0, 260, 3),
            new MstBuilding(195, 2, 2, 27, "b195", 3, 2, 550, 0, 1, 46, 2, 0, 0, 520, 3),
            new MstBuilding(196, 2, 2, 27, "b196", 1, 1, 50, 0, 1, -1, 2, 0, 0, 110, 4),
            new MstBuilding(197, 2, 2, 27, "b197", 2, 1, 125, 0, 1, -1, 2, 0, 0, 220, 4),
            new MstBuilding(198, 2, 2, 27, "b198", 3, 1, 275, 0, 1, -1, 2, 0, 0, 440, 4),
            new MstBuilding(199, 2, 3, 28, "b199", 1, 0, 3000, 0, 1, 36, 2, 0, 0, 80, 1),
            new MstBuilding(200, 2, 3, 28, "b200", 2, 0, 7500, 0, 1, 44, 2, 0, 0, 160, 1),
            new MstBuilding(201, 2, 3, 28, "b201", 3, 0, 16500, 0, 1, 52, 2, 0, 0, 320, 1),
            new MstBuilding(202, 2, 3, 28, "b202", 1, 0, 3000, 0, 1, 36, 2, 0, 0, 80, 2),
            new MstBuilding(203, 2, 3, 28, "b203", 2, 0, 7500, 0, 1, 44, 2, 0, 0, 160, 2),
            new MstBuilding(204, 2, 3, 28, "b204", 3, 0, 16500, 0, 1, 52, 2, 0, 0, 320, 2),
            new MstBuilding(205, 2, 3, 28, "b205", 1, 0, 3000, 0, 1, 36, 2, 0, 0, 80, 3),
            new MstBuilding(206, 2, 3, 28, "b206", 2, 0, 7500, 0, 1, 44, 2, 0, 0, 160, 3),
            new MstBuilding(207, 2, 3, 28, "b207", 3, 0, 16500, 0, 1, 52, 2, 0, 0, 320, 3),
            new MstBuilding(208, 2, 3, 28, "b208", 1, 0, 3000, 0, 1, 36, 2, 0, 0, 80, 4),
            new MstBuilding(209, 2, 3, 28, "b209", 2, 0, 7500, 0, 1, 44, 2, 0, 0, 160, 4),
            new MstBuilding(210, 2, 3, 28, "b210", 3, 0, 16500, 0, 1, 52, 2, 0, 0, 320, 4),
            new MstBuilding(211, 2, 1, 29, "b211", 1, 1, 10, 0, 1, 42, 2, 0, 0, 110, 1),
            new MstBuilding(212, 2, 1, 29, "b212", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 1),
            new MstBuilding(213, 2, 1, 29, "b213", 3, 1, 55, 0, 1, 58, 2, 0, 0, 440, 1),
            new MstBuilding(214, 2, 7, 30, "b214", 1, 1, 10, 0, 1, 42, 2, 0, 0, 110, 2),
            new MstBuilding(215, 2, 7, 30, "b215", 2, 1, 25, 0, 1, 50, 2, 0, 0, 220, 2),
            new MstBuilding(216, 2, 7, 30, "b216", 3, 1, 55, 0, 1, 58, 2, 0, 0, 440, 2),
            new MstBuilding(217, 2, 1, 31, "b217", 1, 1, 10, 0, 1, 50, 0, 0, 0, 110, 1),
            new MstBuilding(218, 2, 1, 31, "b218", 2, 1, 25, 0, 1, 50, 0, 0, 0, 220, 1),
            new MstBuilding(219, 2, 1, 31, "b219", 3, 1, 55, 0, 1, 64, 0, 0, 0, 440, 1),
            new MstBuilding(220, 2, 1, 31, "b220", 1, 1, 10, 0, 1, 50, 0, 0, 0, 110, 2),
            new MstBuilding(221, 2, 1, 31, "b221", 2, 1, 25, 0, 1, 50, 0, 0, 0, 220, 2),
            new MstBuilding(222, 2, 1, 31, "b222", 3, 1, 55, 0, 1, 64, 0, 0, 0, 440, 2),
            new MstBuilding(223, 2, 1, 31, "b223", 1, 1, 10, 0, 1, 50, 0, 0, 0, 110, 3),
            new MstBuilding(224, 2, 1, 31, "b224", 2, 1, 25, 0, 1, 50, 0, 0, 0, 220, 3),
            new MstBuilding(225, 2, 1, 31, "b225", 3, 1, 55, 0, 1, 64, 0, 0, 0, 440, 3),
            new MstBuilding(226, 2, 1, 31, "b226", 1, 1, 10, 0, 1, 50, 0, 0, 0, 110, 4),
            new MstBuilding(227, 2, 1, 31, "b227", 2, 1, 25, 0, 1, 50, 0, 0, 0, 220, 4),
            new MstBuilding(228, 2, 1, 31, "b228", 3, 1, 55, 0, 1, 64, 0, 0, 0, 440, 4),
            new MstBuilding(229, 2, 2, 32, "b229", 1, 1, 10, 0, 1, 58, 2, 0, 0, 110, 4),
            new MstBuilding(230, 2, 2, 32, "b230", 2, 1, 25, 0, 1, 58, 2, 0, 0, 220, 4),
            new MstBuilding(231, 2, 2, 32, "b231", 3, 1, 55, 0, 1, 64, 2, 0, 0, 440, 4),
            new MstBuilding(232, 2, 2, 32, "b232", 1, 1, 10, 0, 1, 58, 2, 0, 0, 110, 1),
            new MstBuilding(233, 2, 2, 32, "b233", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 1),
            new MstBuilding(234, 2, 2, 32, "b234", 3, 1, 55, 0, 1, 64, 2, 0, 0, 440, 1),
            new MstBuilding(235, 2, 2, 32, "b235", 1, 1, 10, 0, 1, 58, 2, 0, 0, 110, 3),
            new MstBuilding(236, 2, 2, 32, "b236", 2, 1, 25, 0, 1, 58, 2, 0, 0, 220, 3),
            new MstBuilding(237, 2, 2, 32, "b237", 3, 1, 55, 0, 1, 64, 2, 0, 0, 440, 3),
            new MstBuilding(238, 2, 2, 32, "b238", 1, 1, 10, 0, 1, 58, 2, 0, 0, 110, 2),
            new MstBuilding(239, 2, 2, 32, "b239", 2, 1, 25, 0, 1, 58, 2, 0, 0, 220, 2),
            new MstBuilding(240, 2, 2, 32, "b240", 3, 1, 55, 0, 1, 64, 2, 0, 0, 440, 2),

            new MstBuilding(241, 3, 1, 33, "b241", 0, 3, 10, 0, 0, 0, 0, 0, 0, 0, 1),
            new MstBuilding(242, 3, 1, 34, "b242", 0, 3, 10, 0, 0, 10, 0, 0, 0, 0, 1),
            new MstBuilding(243, 3, 2, 33, "b243", 0, 3, 10, 0, 0, 0, 0, 0, 0, 0, 1),
            new MstBuilding(244, 3, 2, 34, "b244", 0, 3, 10, 0, 0, 10, 0, 0, 0, 0, 1),
            new MstBuilding(245, 3, 1, 35, "b245", 0, 3, 10, 0, 0, 20, 0, 0, 0, 0, 2),
            new MstBuilding(246, 3, 1, 36, "b246", 0, 3, 10, 0, 0, 20, 0, 0, 0, 0, 2),
            new MstBuilding(247, 3, 2, 35, "b247", 0, 3, 15, 0, 0, 20, 0, 0, 0, 0, 2),
            new MstBuilding(248, 3, 2, 36, "b248", 0, 3, 15, 0, 0, 20, 0, 0, 0, 0, 2),
            new MstBuilding(249, 3, 1, 37, "b249", 0, 3, 15, 0, 0, 30, 0, 0, 0, 0, 3),
            new MstBuilding(250, 3, 1, 38, "b250", 0, 3, 15, 0, 0, 30, 0, 0, 0, 0, 3),
            new MstBuilding(251, 3, 2, 37, "b251", 0, 3, 15, 0, 0, 30, 0, 0, 0, 0, 3),
            new MstBuilding(252, 3, 2, 38, "b252", 0, 3, 15, 0, 0, 30, 0, 0, 0, 0, 3),
            new MstBuilding(253, 3, 1, 39, "b253", 0, 3, 15, 0, 0, 40, 0, 0, 0, 0, 4),
            new MstBuilding(254, 3, 1, 40, "b254", 0, 3, 15, 0, 0, 40, 0, 0, 0, 0, 4),
            new MstBuilding(255, 3, 2, 39, "b255", 0, 3, 15, 0, 0, 40, 0, 0, 0, 0, 4),
            new MstBuilding(256, 3, 2, 40, "b256", 0, 3, 15, 0, 0, 40, 0, 0, 0, 0, 4),
            new MstBuilding(257, 3, 1, 41, "b257", 0, 3, 15, 0, 0, 70, 0, 0, 0, 0, 2),
            new MstBuilding(258, 3, 1, 42, "b258", 0, 3, 15, 0, 0, 70, 0, 0, 0, 0, 3),
            new MstBuilding(259, 3, 2, 41, "b259", 0, 3, 20, 0, 0, 70, 0, 0, 0, 0, 2),
            new MstBuilding(260, 3, 2, 42, "b260", 0, 3, 20, 0, 0, 70, 0, 0, 0, 0, 3),
            new MstBuilding(261, 3, 1, 43, "b261", 0, 3, 20, 0, 0, 100, 0, 0, 0, 0, 1),
            new MstBuilding(262, 3, 1, 44, "b262", 0, 3, 20, 0, 0, 100, 0, 0, 0, 0, 2),
            new MstBuilding(263, 3, 1, 45, "b263", 0, 3, 20, 0, 0, 120, 0, 0, 0, 0, 3),
            new MstBuilding(264, 3, 1, 46, "b264", 0, 3, 20, 0, 0, 120, 0, 0, 0, 0, 4),
            new MstBuilding(265, 3, 2, 43, "b265", 0, 3, 20, 0, 0, 100, 0, 0, 0, 0, 1),
            new MstBuilding(266, 3, 2, 44, "b266", 0, 3, 20, 0, 0, 100, 0, 0, 0, 0, 2),
            new MstBuilding(267, 3, 2, 45, "b267", 0, 3, 20, 0, 0, 120, 0, 0, 0, 0, 3),
            new MstBuilding(268, 3, 2, 46, "b268", 0, 3, 20, 0, 0, 120, 0, 0, 0, 0, 4),
            new MstBuilding(269, 3, 1, 47, "b269", 0, 3, 20, 0, 0, 150, 0, 0, 0, 0, 1),
            new MstBuilding(270, 3, 1, 48, "b270", 0, 3, 20, 0, 0, 150, 0, 0, 0, 0, 4),
            new MstBuilding(271, 3, 2, 47, "b271", 0, 3, 20, 0, 0, 150, 0, 0, 0, 0, 1),
            new MstBuilding(272, 3, 2, 48, "b272", 0, 3, 20, 0, 0, 150, 0, 0, 0, 0, 4),
            new MstBuilding(273, 3, 1, 49, "b273", 0, 3, 20, 0, 0, 10, 0, 0, 0, 0, 1),
            new MstBuilding(274, 3, 1, 50, "b274", 0, 3, 20, 0, 0, 10, 0, 0, 0, 0, 2),
            new MstBuilding(275, 3, 1, 51, "b275", 0, 3, 20, 0, 0, 10, 0, 0, 0, 0, 3),
            new MstBuilding(276, 3, 1, 52, "b276", 0, 3, 20, 0, 0, 10, 0, 0, 0, 0, 4),
            new MstBuilding(277, 3, 2, 49, "b277", 0, 3, 20, 0, 0, 10, 0, 0, 0, 0, 1),
            new MstBuilding(278, 3, 2, 50, "b278", 0, 3, 20, 0, 0, 10, 0, 0, 0, 0, 2),
            new MstBuilding(279, 3, 2, 51, "b279", 0, 3, 20, 0, 0, 10, 0, 0, 0, 0, 3),
            new MstBuilding(280, 3, 2, 52, "b280", 0, 3, 20, 0, 0, 10, 0, 0, 0, 0, 4),
            new MstBuilding(281, 3, 1, 53, "b281", 0, 3, 25, 0, 0, 180, 0, 0, 0, 0, 2),
            new MstBuilding(282, 3, 1, 54, "b282", 0, 3, 25, 0, 0, 180, 0, 0, 0, 0, 3),
            new MstBuilding(283, 3, 2, 53, "b283", 0, 3, 25, 0, 0, 200, 0, 0, 0, 0, 2),
            new MstBuilding(284, 3, 2, 54, "b284", 0, 3, 25, 0, 0, 200, 0, 0, 0, 0, 3),
            new MstBuilding(285, 3, 1, 55, "b285", 0, 3, 30, 0, 0, 250, 0, 0, 0, 0, 1),
            new MstBuilding(286, 3, 1, 56, "b286", 0, 3, 30, 0, 0, 250, 0, 0, 0, 0, 4),
            new MstBuilding(287, 3, 2, 55, "b287", 0, 3, 30, 0, 0, 280, 0, 0, 0, 0, 1),
            new MstBuilding(288, 3, 2, 56, "b288", 0, 3, 30, 0, 0, 280, 0, 0, 0, 0, 4),

            new MstBuilding(295, 1, 4, 57, "b295", 1, 2, 100, 0, 1, 0, 1, 0, 0, 130, 3),
            new MstBuilding(296, 1, 4, 57, "b296", 2, 2, 250, 0, 1, 0, 1, 0, 0, 260, 3),
            new MstBuilding(297, 1, 4, 57, "b297", 3, 2, 550, 0, 1, 0, 1, 0, 0, 520, 3),
            new MstBuilding(298, 1, 4, 57, "b298", 1, 2, 100, 0, 1, 0, 1, 0, 0, 130, 4),
            new MstBuilding(299, 1, 4, 57, "b299", 2, 2, 250, 0, 1, 0, 1, 0, 0, 260, 4),
            new MstBuilding(300, 1, 4, 57, "b300", 3, 2, 550, 0, 1, 0, 1, 0, 0, 520, 4),
            new MstBuilding(307, 1, 6, 58, "b307", 1, 1, 15, 0, 1, -1, 1, 0, 0, 130, 3, 0, 0),
            new MstBuilding(308, 1, 6, 58, "b308", 2, 1, 40, 0, 1, -1, 1, 0, 0, 260, 3, 0, 0),
            new MstBuilding(309, 1, 6, 58, "b309", 3, 1, 80, 0, 1, -1, 1, 0, 0, 520, 3, 0, 0),
            new MstBuilding(310, 1, 6, 58, "b310", 1, 1, 15, 0, 1, -1, 1, 0, 0, 130, 4, 0, 0),
            new MstBuilding(311, 1, 6, 58, "b311", 2, 1, 40, 0, 1, -1, 1, 0, 0, 260, 4, 0, 0),
            new MstBuilding(312, 1, 6, 58, "b312", 3, 1, 80, 0, 1, -1, 1, 0, 0, 520, 4, 0, 0),
            new MstBuilding(313, 1, 7, 59, "b313", 1, 1, 15, 0, 1, -1, 1, 0, 0, 130, 1, 0, 0),
            new MstBuilding(314, 1, 7, 59, "b314", 2, 1, 40, 0, 1, -1, 1, 0, 0, 260, 1, 0, 0),
            new MstBuilding(315, 1, 7, 59, "b315", 3, 1, 80, 0, 1, -1, 1, 0, 0, 520, 1, 0, 0),
            new MstBuilding(316, 1, 7, 59, "b316", 1, 1, 15, 0, 1, -1, 1, 0, 0, 130, 2, 0, 0),
            new MstBuilding(317, 1, 7, 59, "b317", 2, 1, 40, 0, 1, -1, 1, 0, 0, 260, 2, 0, 0),
            new MstBuilding(318, 1, 7, 59, "b318", 3, 1, 80, 0, 1, -1, 1, 0, 0, 520, 2, 0, 0),

            new MstBuilding(325, 2, 4, 60, "b325", 1, 1, 10, 0, 1, 0, 3, 0, 0, 110, 1, 0, 0),
            new MstBuilding(326, 2, 4, 60, "b326", 2, 1, 25, 0, 1, 0, 3, 0, 0, 220, 1, 0, 0),
            new MstBuilding(327, 2, 4, 60, "b327", 3, 1, 55, 0, 1, 0, 3, 0, 0, 440, 1, 0, 0),
            new MstBuilding(328, 2, 4, 60, "b328", 1, 1, 10, 0, 1, 0, 3, 0, 0, 110, 2, 0, 0),
            new MstBuilding(329, 2, 4, 60, "b329", 2, 1, 25, 0, 1, 0, 3, 0, 0, 220, 2, 0, 0),
            new MstBuilding(330, 2, 4, 60, "b330", 3, 1, 55, 0, 1, 0, 3, 0, 0, 440, 2, 0, 0),
            new MstBuilding(331, 2, 2, 61, "b331", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 3, 0, 0),
            new MstBuilding(332, 2, 2, 61, "b332", 2, 0, 7500, 0, 1, 0, 3, 0, 0, 160, 3, 0, 0),
            new MstBuilding(333, 2, 2, 61, "b333", 3, 0, 16500, 0, 1, 0, 3, 0, 0, 320, 3, 0, 0),
            new MstBuilding(334, 2, 2, 61, "b334", 1, 0, 3000, 0, 1, 0, 3, 0, 0, 80, 4, 0, 0),
            new MstBuilding(335, 2, 2, 61, "b335", 2, 0, 7500, 0, 1, 0, 3, 0, 0, 160, 4, 0, 0),
            new MstBuilding(336, 2, 2, 61, "b336", 3, 0, 16500, 0, 1, 0, 3, 0, 0, 320, 4, 0, 0),
            new MstBuilding(337, 2, 1, 62, "b337", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 1, 0, 0),
            new MstBuilding(338, 2, 1, 62, "b338", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 1, 0, 0),
            new MstBuilding(339, 2, 1, 62, "b339", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 1, 0, 0),
            new MstBuilding(340, 2, 7, 63, "b340", 1, 0, 3000, 0, 1, -1, 3, 0, 0, 80, 4, 0, 0),
            new MstBuilding(341, 2, 7, 63, "b341", 2, 0, 7500, 0, 1, -1, 3, 0, 0, 160, 4, 0, 0),
            new MstBuilding(342, 2, 7, 63, "b342", 3, 0, 16500, 0, 1, -1, 3, 0, 0, 320, 4, 0, 0),
            new MstBuilding(343, 2, 7, 64, "b343", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 1, 0, 0),
            new MstBuilding(344, 2, 7, 64, "b344", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 1, 0, 0),
            new MstBuilding(345, 2, 7, 64, "b345", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 1, 0, 0),
            new MstBuilding(346, 2, 7, 64, "b346", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 2, 0, 0),
            new MstBuilding(347, 2, 7, 64, "b347", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 2, 0, 0),
            new MstBuilding(348, 2, 7, 64, "b348", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 2, 0, 0),
            new MstBuilding(349, 2, 7, 64, "b349", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 3, 0, 0),
            new MstBuilding(350, 2, 7, 64, "b350", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 3, 0, 0),
            new MstBuilding(351, 2, 7, 64, "b351", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 3, 0, 0),
            new MstBuilding(352, 2, 7, 64, "b352", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 4, 0, 0),
            new MstBuilding(353, 2, 7, 64, "b353", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 4, 0, 0),
            new MstBuilding(354, 2, 7, 64, "b354", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 4, 0, 0),
            new MstBuilding(355, 2, 2, 65, "b355", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 1, 0, 0),
            new MstBuilding(356, 2, 2, 65, "b356", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 1, 0, 0),
            new MstBuilding(357, 2, 2, 65, "b357", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 1, 0, 0),
            new MstBuilding(358, 2, 2, 65, "b358", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 3, 0, 0),
            new MstBuilding(359, 2, 2, 65, "b359", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 3, 0, 0),
            new MstBuilding(360, 2, 2, 65, "b360", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 3, 0, 0),
            new MstBuilding(361, 1, 8, 66, "b361", 0, 0, 50000, 0, 1, -1, 1, 0, 0, 0, 0, 1, 1),
            new MstBuilding(362, 1, 8, 66, "b362", 0, 0, 100000, 0, 1, -1, 1, 0, 0, 0, 0, 1, 0),
            new MstBuilding(363, 1, 8, 66, "b363", 0, 0, 200000, 0, 1, -1, 1, 0, 0, 0, 0, 1, 0),
            new MstBuilding(364, 1, 8, 66, "b364", 0, 0, 400000, 0, 1, -1, 1, 0, 0, 0, 0, 1, 0),
            new MstBuilding(365, 1, 8, 66, "b365", 0, 0, 800000, 0, 1, -1, 1, 0, 0, 0, 0, 1, 0),
            new MstBuilding(366, 3, 1, 67, "b366", 0, 3, 0, 0, 0, -1, 0, 0, 0, 0, 4, 0, 0),
            new MstBuilding(367, 3, 2, 67, "b367", 0, 3, 0, 0, 0, -1, 0, 0, 0, 0, 4, 0, 0),
            new MstBuilding(368, 2, 2, 68, "b368", 1, 1, 10, 0, 1, -1, 2, 0, 1, 110, 1, 0, 0),
            new MstBuilding(369, 2, 2, 68, "b369", 2, 1, 25, 0, 1, -1, 2, 0, 1, 220, 1, 0, 0),
            new MstBuilding(370, 2, 2, 68, "b370", 3, 1, 55, 0, 1, -1, 2, 0, 1, 440, 1, 0, 0),
            new MstBuilding(371, 2, 2, 68, "b371", 1, 1, 10, 0, 1, -1, 2, 0, 1, 110, 4, 0, 0),
            new MstBuilding(372, 2, 2, 68, "b372", 2, 1, 25, 0, 1, -1, 2, 0, 1, 220, 4, 0, 0),
            new MstBuilding(373, 2, 2, 68, "b373", 3, 1, 55, 0, 1, -1, 2, 0, 1, 440, 4, 0, 0),
            new MstBuilding(374, 2, 2, 69, "b374", 1, 1, 10, 0, 1, -1, 2, 0, 2, 110, 1, 0, 0),
            new MstBuilding(375, 2, 2, 69, "b375", 2, 1, 25, 0, 1, -1, 2, 0, 2, 220, 1, 0, 0),
            new MstBuilding(376, 2, 2, 69, "b376", 3, 1, 55, 0, 1, -1, 2, 0, 2, 440, 1, 0, 0),
            new MstBuilding(377, 2, 2, 69, "b377", 1, 1, 10, 0, 1, -1, 2, 0, 2, 110, 4, 0, 0),
            new MstBuilding(378, 2, 2, 69, "b378", 2, 1, 25, 0, 1, -1, 2, 0, 2, 220, 4, 0, 0),
            new MstBuilding(379, 2, 2, 69, "b379", 3, 1, 55, 0, 1, -1, 2, 0, 2, 440, 4, 0, 0),
            new MstBuilding(380, 3, 1, 70, "b380", 0, 3, 30, 0, 0, 0, 0, 2, 0, 0, 4, 0, 0),
            new MstBuilding(381, 3, 2, 70, "b381", 0, 3, 30, 0, 0, 0, 0, 2, 0, 0, 4, 0, 0),
            new MstBuilding(382, 2, 2, 71, "b382", 1, 1, 10, 0, 1, -1, 3, 0, 0, 110, 1, 0, 0),
            new MstBuilding(383, 2, 2, 71, "b383", 2, 1, 25, 0, 1, -1, 3, 0, 0, 220, 1, 0, 0),
            new MstBuilding(384, 2, 2, 71, "b384", 3, 1, 55, 0, 1, -1, 3, 0, 0, 440, 1, 0, 0),
            new MstBuilding(385, 2, 2, 71, "b385", 1, 1, 10, 0, 1, -1, 3, 0, 0, 110, 2, 0, 0),
            new MstBuilding(386, 2, 2, 71, "b386", 2, 1, 25, 0, 1, -1, 3, 0, 0, 220, 2, 0, 0),
            new MstBuilding(387, 2, 2, 71, "b387", 3, 1, 55, 0, 1, -1, 3, 0, 0, 440, 2, 0, 0),
            new MstBuilding(388, 2, 5, 72, "b388", 1, 0, 3000, 0, 1, 0, 2, 3, 0, 80, 1, 0, 0),
            new MstBuilding(389, 2, 5, 72, "b389", 2, 0, 7500, 0, 1, 0, 2, 3, 0, 160, 1, 0, 0),
            new MstBuilding(390, 2, 5, 72, "b390", 3, 0, 16500, 0, 1, 0, 2, 3, 0, 320, 1, 0, 0),
            new MstBuilding(391, 2, 5, 72, "b391", 1, 0, 3000, 0, 1, 0, 2, 3, 0, 80, 2, 0, 0),
            new MstBuilding(392, 2, 5, 72, "b392", 2, 0, 7500, 0, 1, 0, 2, 3, 0, 160, 2, 0, 0),
            new MstBuilding(393, 2, 5, 72, "b393", 3, 0, 16500, 0, 1, 0, 2, 3, 0, 320, 2, 0, 0),
            new MstBuilding(394, 2, 3, 73, "b394", 1, 1, 10, 0, 1, 0, 3, 3, 0, 110, 3, 0, 0),
            new MstBuilding(395, 2, 3, 73, "b395", 2, 1, 25, 0, 1, 0, 3, 3, 0, 220, 3, 0, 0),
            new MstBuilding(396, 2, 3, 73, "b396", 3, 1, 55, 0, 1, 0, 3, 3, 0, 440, 3, 0, 0),
            new MstBuilding(397, 2, 3, 73, "b397", 1, 1, 10, 0, 1, 0, 3, 3, 0, 110, 4, 0, 0),
            new MstBuilding(398, 2, 3, 73, "b398", 2, 1, 25, 0, 1, 0, 3, 3, 0, 220, 4, 0, 0),
            new MstBuilding(399, 2, 3, 73, "b399", 3, 1, 55, 0, 1, 0, 3, 3, 0, 440, 4, 0, 0),
            new MstBuilding(400, 2, 7, 74, "b400", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 1, 0, 0),
            new MstBuilding(401, 2, 7, 74, "b401", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 1, 0, 0),
            new MstBuilding(402, 2, 7, 74, "b402", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 1, 0, 0),
            new MstBuilding(403, 2, 7, 74, "b403", 1, 1, 10, 0, 1, -1, 2, 0, 0, 110, 2, 0, 0),
            new MstBuilding(404, 2, 7, 74, "b404", 2, 1, 25, 0, 1, -1, 2, 0, 0, 220, 2, 0, 0),
            new MstBuilding(405, 2, 7, 74, "b405", 3, 1, 55, 0, 1, -1, 2, 0, 0, 440, 2, 0, 0),
            new MstBuilding(406, 2, 5, 75, "b406", 1, 1, 10, 0, 1, -1, 3, 0, 0, 110, 3, 0, 0),
            new MstBuilding(407, 2, 5, 75, "b407", 2, 1, 25, 0, 1, -1, 3, 0, 0, 220, 3, 0, 0),
            new MstBuilding(408, 2, 5, 75, "b408", 3, 1, 55, 0, 1, -1, 3, 0, 0, 440, 3, 0, 0),
            new MstBuilding(409, 2, 5, 75, "b409", 1, 1, 10, 0, 1, -1, 3, 0, 0, 110, 4, 0, 0),
            new MstBuilding(410, 2, 5, 75, "b410", 2, 1, 25, 0, 1, -1, 3, 0, 0, 220, 4, 0, 0),
            new MstBuilding(411, 2, 5, 75, "b411", 3, 1, 55, 0, 1, -1, 3, 0, 0, 440, 4, 0, 0),
            new MstBuilding(412, 3, 1, 76, "b412", 0, 3, 30, 0, 1, 0, 0, 4, 0, 0, 4, 0, 0),
            new MstBuilding(413, 3, 2, 76, "b413", 0, 3, 30, 0, 1, 0, 0, 4, 0, 0, 4, 0, 0),
            new MstBuilding(414, 2, 4, 77, "b414", 1, 0, 3000, 0, 1, 0, 3, 5, 0, 80, 3, 0, 0),
            new MstBuilding(415, 2, 4, 77, "b415", 2, 0, 7500, 0, 1, 0, 3, 5, 0, 160, 3, 0, 0),
            new MstBuilding(416, 2, 4, 77, "b416", 3, 0, 16500, 0, 1, 0, 3, 5, 0, 320, 3, 0, 0),
            new MstBuilding(417, 2, 4, 77, "b417", 1, 0, 3000, 0, 1, 0, 3, 5, 0, 80, 4, 0, 0),
            new MstBuilding(418, 2, 4, 77, "b418", 2, 0, 7500, 0, 1, 0, 3, 5, 0, 160, 4, 0, 0),
            new MstBuilding(419, 2, 4, 77, "b419", 3, 0, 16500, 0, 1, 0, 3, 5, 0, 320, 4, 0, 0),
            new MstBuilding(420, 2, 4, 78, "b420", 1, 1, 10, 0, 1, -1, 0, 0, 0, 110, 3, 0, 0),
            new MstBuilding(421, 2, 4, 78, "b421", 2, 1, 25, 0, 1, -1, 0, 0, 0, 220, 3, 0, 0),
            new MstBuilding(422, 2, 4, 78, "b422", 3, 1, 55, 0, 1, -1, 0, 0, 0, 440, 3, 0, 0),
            new MstBuilding(423, 2, 4, 78, "b423", 1, 1, 10, 0, 1, -1, 0, 0, 0, 110, 4, 0, 0),
            new MstBuilding(424, 2, 4, 78, "b424", 2, 1, 25, 0, 1, -1, 0, 0, 0, 220, 4, 0, 0),
            new MstBuilding(425, 2, 4, 78, "b425", 3, 1, 55, 0, 1, -1, 0, 0, 0, 440, 4, 0, 0),
            new MstBuilding(426, 2, 5, 79, "b426", 1, 1, 10, 0, 1, 0, 2, 5, 0, 110, 1, 0, 0),
            new MstBuilding(427, 2, 5, 79, "b427", 2, 1, 25, 0, 1, 0, 2, 5, 0, 220, 1, 0, 0),
            new MstBuilding(428, 2, 5, 79, "b428", 3, 1, 55, 0, 1, 0, 2, 5, 0, 440, 1, 0, 0),
            new MstBuilding(429, 2, 5, 79, "b429", 1, 1, 10, 0, 1, 0, 2, 5, 0, 110, 2, 0, 0),
            new MstBuilding(430, 2, 5, 79, "b430", 2, 1, 25, 0, 1, 0, 2, 5, 0, 220, 2, 0, 0),
            new MstBuilding(431, 2, 5, 79, "b431", 3, 1, 55, 0, 1, 0, 2, 5, 0, 440, 2, 0, 0),
    };
#endregion

    #region ねこ関係

    /// <summary>
    /// Upserted by id through AddSrvCat. GetMstCat returns the first match, so ids must stay
    /// unique.
    /// </summary>
    public static readonly List<MstCat> CatList = new List<MstCat>()
    {
        new MstCat(1, "a1", 0, 1, 7, 0), new MstCat(2, "a2", 0, 4, 8, 0), new MstCat(3, "a3", 0, 1, 5, 0), new MstCat(4, "a4", 0, 2, 6, 0), new MstCat(5, "a5", 0, 4, 5, 0),
        new MstCat(6, "a6", 0, 4, 7, 0), new MstCat(7, "a7", 0, 2, 8, 0), new MstCat(8, "a8", 0, 3, 5, 0), new MstCat(9, "a9", 0, 1, 5, 0), new MstCat(10, "a10", 0, 1, 6, 0),
        new MstCat(11, "a11", 0, 3, 5, 0), new MstCat(12, "a12", 1, 2, 6, 0), new MstCat(13, "a13", 0, 4, 6, 0), new MstCat(14, "a14", 0, 2, 8, 0), new MstCat(15, "a15", 0, 2, 8, 0),
        new MstCat(16, "a16", 1, 3, 8, 0), new MstCat(17, "a17", 0, 1, 5, 0), new MstCat(18, "a18", 1, 1, 8, 0), new MstCat(19, "a19", 0, 3, 5, 0), new MstCat(20, "a20", 1, 1, 7, 0),
        new MstCat(21, "a21", 0, 4, 6, 0), new MstCat(22, "a22", 1, 3, 5, 0), new MstCat(23, "a23", 0, 2, 5, 0), new MstCat(24, "a24", 0, 4, 6, 0), new MstCat(25, "a25", 0, 3, 5, 0),
        new MstCat(26, "a26", 0, 3, 8, 0), new MstCat(27, "a27", 0, 4, 6, 0), new MstCat(28, "a28", 0, 4, 6, 0), new MstCat(29, "a29", 0, 1, 7, 0), new MstCat(30, "a30", 0, 1, 7, 0),
        new MstCat(31, "a31", 0, 4, 7, 0), new MstCat(32, "a32", 0, 2, 6, 0), new MstCat(33, "a33", 1, 2, 8, 0), new MstCat(34, "a34", 1, 4, 5, 0), new MstCat(35, "a35", 1, 2, 8, 0),
        new MstCat(36, "a36", 1, 4, 6, 0), new MstCat(37, "a37", 1, 2, 5, 0), new MstCat(38, "a38", 1, 3, 7, 0), new MstCat(39, "a39", 1, 2, 5, 0), new MstCat(40, "a40", 1, 3, 7, 0),
        new MstCat(41, "a41", 1, 4, 7, 0), new MstCat(42, "a42", 1, 3, 7, 0), new MstCat(43, "a43", 1, 2, 6, 0), new MstCat(44, "a44", 1, 1, 7, 0), new MstCat(45, "a45", 1, 1, 8, 0),
        new MstCat(46, "a46", 1, 3, 8, 0), new MstCat(47, "a47", 1, 3, 7, 0), new MstCat(48, "a48", 1, 1, 7, 0), new MstCat(49, "a49", 1, 3, 8, 0), new MstCat(50, "a50", 1, 2, 6, 0),
        new MstCat(51, "a51", 1, 4, 5, 0),
    };

    /// <summary>
    /// This table is keyed by level, not by a separate id, and AddSrvCatLevel upserts on level. The
    /// level lookups scan the whole list, so rows appended by the server need not be in order.
    /// </summary>
    public static readonly List<MstCatLevel> CatLevelList = new List<MstCatLevel>()
    {
        new MstCatLevel(1, 0, 40), new MstCatLevel(2, 8, 44), new MstCatLevel(3, 32, 48), new MstCatLevel(4, 67, 52), new MstCatLevel(5, 107, 56), new MstCatLevel(6, 149, 62),
        new MstCatLevel(7, 192, 67), new MstCatLevel(8, 237, 73), new MstCatLevel(9, 284, 80), new MstCatLevel(10, 332, 87), new MstCatLevel(11, 383, 95), new MstCatLevel(12, 436, 103),
        new MstCatLevel(13, 490, 113), new MstCatLevel(14, 547, 123), new MstCatLevel(15, 606, 134), new MstCatLevel(16, 667, 146), new MstCatLevel(17, 730, 159), new MstCatLevel(18, 795, 173),
        new MstCatLevel(19, 862, 189), new MstCatLevel(20, 930, 206), new MstCatLevel(21, 1001, 224), new MstCatLevel(22, 1074, 244), new MstCatLevel(23, 1149, 266), new MstCatLevel(24, 1226, 290),
        new MstCatLevel(25, 1306, 316), new MstCatLevel(26, 1388, 345), new MstCatLevel(27, 1472, 376), new MstCatLevel(28, 1559, 410), new MstCatLevel(29, 1648, 447), new MstCatLevel(30, 1741, 487)
    };

    public static MstCat GetMstCat(int id)
    {
        for (int i = 0, n = CatList.Count; i < n; i++)
        {
            if (CatList[i].id == id)
            {
                return CatList[i];
            }
        }
        return null;
    }

    public static List<MstCat> GetMstCatFromElement(int element)
    {
        List<MstCat> list = new List<MstCat>();
        for (int i = 0, n = CatList.Count; i < n; i++)
        {
            // A cat whose two elements are equal is still added only once, because each row is
            // tested once.
            if (CatList[i].element1 == element || CatList[i].element2 == element)
            {
                list.Add(CatList[i]);
            }
        }
        return list;
    }

    public static void AddSrvCat(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstCat cat = new MstCat(srvList[i]);
            int index = CatList.FindIndex(x => x.id == cat.id);
            if (index >= 0)
            {
                CatList[index] = cat;
            }
            else
            {
                CatList.Add(cat);
            }
        }
    }

    /// <summary>
    /// Returns the id of the first cat in list order with mutation == 1. If several cats have the
    /// flag, only the first counts; if none has it, the result is -1.
    /// </summary>
    public static int GetMutationCatId()
    {
        for (int i = 0, n = CatList.Count; i < n; i++)
        {
            if (CatList[i].mutation == 1)
            {
                return CatList[i].id;
            }
        }
        return -1;
    }

    /// <summary>
    /// Exact match only, so a level above the highest row gives null rather than the top level.
    /// </summary>
    public static MstCatLevel GetMstCatLevel(int level)
    {
        for (int i = 0, n = CatLevelList.Count; i < n; i++)
        {
            if (CatLevelList[i].level == level)
            {
                return CatLevelList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Picks the highest level whose exp threshold is at or below exp. With thresholds 0, 8 and 32
    /// for levels 1 to 3, exp 7 gives level 1, exp 8 gives level 2 and exp 100 gives level 3.
    /// Returns null when exp is below every threshold, for example a negative exp when the lowest
    /// threshold is 0.
    /// </summary>
    public static MstCatLevel GetMstCatLevelFromExp(int exp)
    {
        MstCatLevel result = null;
        for (int i = 0, n = CatLevelList.Count; i < n; i++)
        {
            if (CatLevelList[i].exp <= exp && (result == null || CatLevelList[i].level > result.level))
            {
                result = CatLevelList[i];
            }
        }
        return result;
    }

    /// <summary>
    /// 0 means no level matched. That happens only when exp is below every threshold or the table
    /// is empty.
    /// </summary>
    public static int GetMstCatLevelNum(int exp)
    {
        MstCatLevel catLevel = GetMstCatLevelFromExp(exp);
        if (catLevel == null)
        {
            return 0;
        }
        return catLevel.level;
    }

    /// <summary>
    /// Returns the highest level by value, not the last entry in the list, since server rows can be
    /// appended in any order. An empty list gives null.
    /// </summary>
    public static MstCatLevel GetLastMstCatLevel()
    {
        MstCatLevel result = null;
        for (int i = 0, n = CatLevelList.Count; i < n; i++)
        {
            if (result == null || CatLevelList[i].level > result.level)
            {
                result = CatLevelList[i];
            }
        }
        return result;
    }

    public static void AddSrvCatLevel(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstCatLevel catLevel = new MstCatLevel(srvList[i]);
            // Matched on level, so a server row for an existing level replaces it completely.
            int index = CatLevelList.FindIndex(x => x.level == catLevel.level);
            if (index >= 0)
            {
                CatLevelList[index] = catLevel;
            }
            else
            {
                CatLevelList.Add(catLevel);
            }
        }
    }

    /// <summary>
    /// Returns the distinct contest levels in the order they first appear in ContestList. The
    /// result is not sorted, and a level that first appears in an appended server row comes last.
    /// </summary>
    public static List<int> GetContestLevelList()
    {
        List<int> list = new List<int>();
        for (int i = 0, n = ContestList.Count; i < n; i++)
        {
            if (!list.Contains(ContestList[i].level))
            {
                list.Add(ContestList[i].level);
            }
        }
        return list;
    }
    #endregion

    #region 最強のネココンテスト

    /// <summary>
    /// Upserted by id through AddSrvContest. Ids must stay unique, and GetLastMstContest picks the
    /// highest id, not the final row.
    /// </summary>
    public static readonly List<MstContest> ContestList = new List<MstContest>()
    {
        new MstContest(1, 1, 1, "c1", 1, -1, 0, string.Empty, 2, 2, 586, 335, 251, 1, 0), new MstContest(2, 1, 1, "c2", 1, 1, 0, string.Empty, 2, 2, 586, 335, 251, 2, 0), new MstContest(3, 1, 1, "c3", 1, 2, 0, string.Empty, 2, 2, 586, 335, 251, 3, 0), new MstContest(4, 1, 1, "c4", 1, 3, 0, string.Empty, 2, 2, 586, 335, 251, 4, 0),
        new MstContest(5, 2, 1, "c1", 1, 4, 0, string.Empty, 2, 2, 614, 363, 279, 1, 0), new MstContest(6, 2, 1, "c2", 1, 5, 0, string.Empty, 2, 2, 614, 363, 279, 2, 0), new MstContest(7, 2, 1, "c3", 1, 6, 0, string.Empty, 2, 2, 614, 363, 279, 3, 0), new MstContest(8, 2, 1, "c4", 1, 7, 0, string.Empty, 2, 2, 614, 363, 279, 4, 0),
        new MstContest(9, 3, 1, "c1", 1, 8, 4, "1_1,2_1", 2, 2, 1144, 781, 642, 1, 0), new MstContest(10, 3, 1, "c2", 1, 9, 4, "1_1,2_1", 2, 2, 1144, 781, 642, 2, 0), new MstContest(11, 3, 1, "c3", 1, 10, 4, "1_1,2_1", 2, 2, 1144, 781, 642, 3, 0), new MstContest(12, 3, 1, "c4", 1, 11, 4, "1_1,2_1", 2, 2, 1144, 781, 642, 4, 0),
        new MstContest(13, 4, 1, "c1", 1, 12, 4, "1_1,2_1", 2, 2, 1172, 809, 670, 1, 0), new MstContest(14, 4, 1, "c2", 1, 13, 4, "1_1,2_1", 2, 2, 1172, 809, 670, 2, 0), new MstContest(15, 4, 1, "c3", 1, 14, 4, "1_1,2_1", 2, 2, 1172, 809, 670, 3, 0), new MstContest(16, 4, 1, "c4", 1, 15, 4, "1_1,2_1", 2, 2, 1172, 809, 670, 4, 0),

        new MstContest(17, 1, 2, "c5", 1, 16, 5, "3_1,4_1", 2, 2, 893, 519, 374, 1, 5), new MstContest(18, 1, 2, "c6", 1, 17, 5, "3_1,4_1", 2, 2, 893, 519, 374, 2, 6), new MstContest(19, 1, 2, "c7", 1, 18, 5, "3_1,4_1", 2, 2, 893, 519, 374, 3, 7), new MstContest(20, 1, 2, "c8", 1, 19, 5, "3_1,4_1", 2, 2, 893, 519, 374, 4, 8),
        new MstContest(21, 2, 2, "c5", 1, 20, 5, "3_1,4_1", 2, 2, 951, 576, 432, 1, 6), new MstContest(22, 2, 2, "c6", 1, 21, 5, "3_1,4_1", 2, 2, 951, 576, 432, 2, 7), new MstContest(23, 2, 2, "c7", 1, 22, 5, "3_1,4_1", 2, 2, 951, 576, 432, 3, 8), new MstContest(24, 2, 2, "c8", 1, 23, 5, "3_1,4_1", 2, 2, 951, 576, 432, 4, 5),
        new MstContest(25, 3, 2, "c5", 1, 24, 6, "1_1,2_1", 2, 2, 1296, 1008, 778, 1, 7), new MstContest(26, 3, 2, "c6", 1, 25, 6, "1_1,2_1", 2, 2, 1296, 1008, 778, 2, 8), new MstContest(27, 3, 2, "c7", 1, 26, 6, "1_1,2_1", 2, 2, 1296, 1008, 778, 3, 5), new MstContest(28, 3, 2, "c8", 1, 27, 6, "1_1,2_1", 2, 2, 1296, 1008, 778, 4, 6),
        new MstContest(29, 4, 2, "c5", 1, 28, 6, "1_1,2_1", 2, 2, 1354, 1066, 835, 1, 8), new MstContest(30, 4, 2, "c6", 1, 29, 6, "1_1,2_1", 2, 2, 1354, 1066, 835, 2, 5), new MstContest(31, 4, 2, "c7", 1, 30, 6, "1_1,2_1", 2, 2, 1354, 1066, 835, 3, 6), new MstContest(32, 4, 2, "c8", 1, 31, 6, "1_1,2_1", 2, 2, 1354, 1066, 835, 4, 7),

        new MstContest(33, 1, 1, "c1", 2, 32, 9, "1_1,2_1", 3, 3, 2329, 1756, 1374, 1, 0), new MstContest(34, 1, 1, "c2", 2, 33, 9, "1_1,2_1", 3, 3, 2329, 1756, 1374, 2, 0), new MstContest(35, 1, 1, "c3", 2, 34, 9, "1_1,2_1", 3, 3, 2329, 1756, 1374, 3, 0), new MstContest(36, 1, 1, "c4", 2, 35, 9, "1_1,2_1", 3, 3, 2329, 1756, 1374, 4, 0),
        new MstContest(37, 2, 1, "c1", 2, 36, 9, "1_1,2_1", 3, 3, 2405, 1832, 1451, 1, 0), new MstContest(38, 2, 1, "c2", 2, 37, 9, "1_1,2_1", 3, 3, 2405, 1832, 1451, 2, 0), new MstContest(39, 2, 1, "c3", 2, 38, 9, "1_1,2_1", 3, 3, 2405, 1832, 1451, 3, 0), new MstContest(40, 2, 1, "c4", 2, 39, 9, "1_1,2_1", 3, 3, 2405, 1832, 1451, 4, 0),
        new MstContest(41, 3, 1, "c1", 2, 40, 10, "3_1,4_1", 3, 3, 2672, 2100, 1718, 1, 0), new MstContest(42, 3, 1, "c2", 2, 41, 10, "3_1,4_1", 3, 3, 2672, 2100, 1718, 2, 0), new MstContest(43, 3, 1, "c3", 2, 42, 10, "3_1,4_1", 3, 3, 2672, 2100, 1718, 3, 0), new MstContest(44, 3, 1, "c4", 2, 43, 10, "3_1,4_1", 3, 3, 2672, 2100, 1718, 4, 0),
        new MstContest(45, 4, 1, "c1", 2, 44, 10, "3_1,4_1", 3, 3, 2749, 2176, 1794, 1, 0), new MstContest(46, 4, 1, "c2", 2, 45, 10, "3_1,4_1", 3, 3, 2749, 2176, 1794, 2, 0), new MstContest(47, 4, 1, "c3", 2, 46, 10, "3_1,4_1", 3, 3, 2749, 2176, 1794, 3, 0), new MstContest(48, 4, 1, "c4", 2, 47, 10, "3_1,4_1", 3, 3, 2749, 2176, 1794, 4, 0),

        new MstContest(49, 1, 2, "c5", 2, 48, 12, "1_1,2_1,3_1,4_1", 3, 3, 2599, 2008, 1733, 1, 5), new MstContest(50, 1, 2, "c6", 2, 49, 12, "1_1,2_1,3_1,4_1", 3, 3, 2599, 2008, 1733, 2, 6), new MstContest(51, 1, 2, "c7", 2, 50, 12, "1_1,2_1,3_1,4_1", 3, 3, 2599, 2008, 1733, 3, 7), new MstContest(52, 1, 2, "c8", 2, 51, 12, "1_1,2_1,3_1,4_1", 3, 3, 2599, 2008, 1733, 4, 8),
        new MstContest(53, 2, 2, "c5", 2, 52, 12, "1_1,2_1,3_1,4_1", 3, 3, 2678, 2087, 1811, 1, 6), new MstContest(54, 2, 2, "c6", 2, 53, 12, "1_1,2_1,3_1,4_1", 3, 3, 2678, 2087, 1811, 2, 7), new MstContest(55, 2, 2, "c7", 2, 54, 12, "1_1,2_1,3_1,4_1", 3, 3, 2678, 2087, 1811, 3, 8), new MstContest(56, 2, 2, "c8", 2, 55, 12, "1_1,2_1,3_1,4_1", 3, 3, 2678, 2087, 1811, 4, 5),
        new MstContest(57, 3, 2, "c5", 2, 56, 15, "1_1,2_1,3_1,4_1", 3, 3, 2953, 2363, 1969, 1, 7), new MstContest(58, 3, 2, "c6", 2, 57, 15, "1_1,2_1,3_1,4_1", 3, 3, 2953, 2363, 1969, 2, 8), new MstContest(59, 3, 2, "c7", 2, 58, 15, "1_1,2_1,3_1,4_1", 3, 3, 2953, 2363, 1969, 3, 5), new MstContest(60, 3, 2, "c8", 2, 59, 15, "1_1,2_1,3_1,4_1", 3, 3, 2953, 2363, 1969, 4, 6),
        new MstContest(61, 4, 2, "c5", 2, 60, 15, "1_1,2_1,3_1,4_1", 3, 3, 3032, 2441, 2048, 1, 8), new MstContest(62, 4, 2, "c6", 2, 61, 15, "1_1,2_1,3_1,4_1", 3, 3, 3032, 2441, 2048, 2, 5), new MstContest(63, 4, 2, "c7", 2, 62, 15, "1_1,2_1,3_1,4_1", 3, 3, 3032, 2441, 2048, 3, 6), new MstContest(64, 4, 2, "c8", 2, 63, 15, "1_1,2_1,3_1,4_1", 3, 3, 3032, 2441, 2048, 4, 7),
    };

    /// <summary>
    /// Found by category through GetElementBonus. A category that is not listed gives null.
    /// </summary>
    public static readonly List<ElementBonus> ElementBonusList = new List<ElementBonus>()
    {
        new ElementBonus(1, 90, 0, 80, 80, 80),
        new ElementBonus(2, 60, 70, 80, 80, 80),
    };

    /// <summary>
    /// Each row starts a tier that covers every id up to the next row's id. See
    /// GetContestStageCoin.
    /// </summary>
    public static readonly List<MstStageCoin> ContestStageCoinList = new List<MstStageCoin>()
    {
        new MstStageCoin(1, 500, 15, 15, 20), new MstStageCoin(17, 700, 21, 21, 28), new MstStageCoin(33, 1000, 30, 30, 40), new MstStageCoin(49, 1100, 36, 36, 48),
        new MstStageCoin(65, 1200, 48, 48, 64), new MstStageCoin(81, 1300, 54, 54, 72), new MstStageCoin(97, 1400, 69, 69, 92), new MstStageCoin(113, 1400, 75, 75, 100)
    };

    public static MstContest GetMstContest(int id)
    {
        for (int i = 0, n = ContestList.Count; i < n; i++)
        {
            if (ContestList[i].id == id)
            {
                return ContestList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Keeps list order. The result is an empty list when no row has this level.
    /// </summary>
    public static List<MstContest> GetMstContestFromLevel(int level)
    {
        List<MstContest> list = new List<MstContest>();
        for (int i = 0, n = ContestList.Count; i < n; i++)
        {
            if (ContestList[i].level == level)
            {
                list.Add(ContestList[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Picks the highest id, not the final entry, because server rows may be appended out of order.
    /// An empty list gives null.
    /// </summary>
    public static MstContest GetLastMstContest()
    {
        MstContest result = null;
        for (int i = 0, n = ContestList.Count; i < n; i++)
        {
            if (result == null || ContestList[i].id > result.id)
            {
                result = ContestList[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Same upsert-by-id rule as AddSrvBuilding. Replaced rows are new objects.
    /// </summary>
    public static void AddSrvContest(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstContest contest = new MstContest(srvList[i]);
            int index = ContestList.FindIndex(x => x.id == contest.id);
            if (index >= 0)
            {
                ContestList[index] = contest;
            }
            else
            {
                ContestList.Add(contest);
            }
        }
    }

    /// <summary>
    /// Returns the first row with this category, or null.
    /// </summary>
    public static ElementBonus GetElementBonus(int category)
    {
        for (int i = 0, n = ElementBonusList.Count; i < n; i++)
        {
            if (ElementBonusList[i].category == category)
            {
                return ElementBonusList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Each stage-coin row starts a tier. The result is the row with the largest id that is not
    /// above the given id. With rows 1, 17 and 33, ids 17 to 32 use row 17 and every id from 33 up
    /// uses row 33. The scan does not rely on list order, so rows appended out of order still
    /// resolve.
    /// </summary>
    public static MstStageCoin GetContestStageCoin(int id)
    {
        MstStageCoin result = null;
        for (int i = 0, n = ContestStageCoinList.Count; i < n; i++)
        {
            if (ContestStageCoinList[i].id <= id && (result == null || result.id < ContestStageCoinList[i].id))
            {
                result = ContestStageCoinList[i];
            }
        }
        // Only reached when the id is below every row's id, for example 0 or a negative value. The
        // fallback is the last row in list order. That row is the top tier only while the list
        // stays sorted by id; after a server row with a lower id is appended, it is that row
        // instead. An empty list makes the index -1, and the indexer throws
        // ArgumentOutOfRangeException.
        if (result == null)
        {
            result = ContestStageCoinList[ContestStageCoinList.Count - 1];
        }
        return result;
    }

    /// <summary>
    /// Upserts by id. A new id is appended even when it falls between existing tiers;
    /// GetContestStageCoin still finds it because it does not rely on order.
    /// </summary>
    public static void AddSrvContestCoin(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstStageCoin stageCoin = new MstStageCoin(srvList[i]);
            int index = ContestStageCoinList.FindIndex(x => x.id == stageCoin.id);
            if (index >= 0)
            {
                ContestStageCoinList[index] = stageCoin;
            }
            else
            {
                ContestStageCoinList.Add(stageCoin);
            }
        }
    }

    #endregion

    #region パズル
    /// <summary>
    /// Each row starts a tier, in the same way as ContestStageCoinList. See GetPuzzleStageCoin.
    /// </summary>
    public static readonly List<MstStageCoin> PuzzleStageCoinList = new List<MstStageCoin>()
    {
        new MstStageCoin(1, 400, 6, 6, 8), new MstStageCoin(10, 600, 12, 12, 16), new MstStageCoin(20, 800, 18, 18, 24), new MstStageCoin(30, 1000, 24, 24, 32),
        new MstStageCoin(40, 1000, 30, 30, 40), new MstStageCoin(50, 1000, 39, 39, 52), new MstStageCoin(100, 1100, 48, 48, 64), new MstStageCoin(150, 1100, 57, 57, 76),
        new MstStageCoin(200, 1200, 75, 75, 100), new MstStageCoin(250, 1250, 90, 90, 120)
    };

    /// <summary>
    /// Looked up by stageId but upserted by id. See GetPuzzleStageDropFromStageId.
    /// </summary>
    public static readonly List<MstStageDrop> PuzzleStageDropList = new List<MstStageDrop>()
    {
        new MstStageDrop(1, 1, 1, 3, 0, 1, 4, 0), new MstStageDrop(2, 5, 1, 3, 10, 1, 8, 0), new MstStageDrop(3, 10, 2, 3, 7, 3, 79, 22),
        new MstStageDrop(4, 15, 1, 3, 20, 1, 2, 0), new MstStageDrop(5, 20, 2, 3, 7, 1, 25, 21), new MstStageDrop(6, 25, 2, 2, 20, 3, 167, 35),
        new MstStageDrop(7, 30, 1, 2, 0, 1, 3, 0), new MstStageDrop(8, 35, 1, 2, 30, 1, 13, 0), new MstStageDrop(9, 40, 2, 2, 30, 3, 190, 30),
        new MstStageDrop(10, 45, 2, 1, 10, 1, 23, 35), new MstStageDrop(11, 50, 1, 1, 0, 1, 11, 0), new MstStageDrop(12, 55, 2, 1, 15, 3, 133, 26),
        new MstStageDrop(13, 60, 2, 1, 10, 1, 24, 30), new MstStageDrop(14, 70, 1, 1, 0, 1, 17, 0), new MstStageDrop(15, 75, 2, 1, 20, 3, 191, 38),
        new MstStageDrop(16, 80, 2, 1, 15, 1, 26, 35), new MstStageDrop(17, 90, 1, 1, 0, 1, 7, 0), new MstStageDrop(18, 95, 2, 1, 15, 3, 212, 35),
        new MstStageDrop(19, 100, 2, 1, 30, 1, 27, 30), new MstStageDrop(20, 105, 2, 1, 10, 3, 192, 50), new MstStageDrop(21, 110, 1, 1, 0, 1, 5, 0),
        new MstStageDrop(22, 120, 1, 1, 0, 1, 16, 0), new MstStageDrop(23, 125, 2, 1, 20, 3, 148, 38), new MstStageDrop(24, 130, 2, 1, 30, 1, 32, 23),
        new MstStageDrop(25, 138, 2, 1, 20, 3, 100, 38), new MstStageDrop(26, 145, 1, 1, 0, 1, 19, 0), new MstStageDrop(27, 152, 2, 1, 20, 3, 5, 38),
        new MstStageDrop(28, 160, 2, 1, 30, 1, 28, 45), new MstStageDrop(29, 170, 2, 1, 50, 3, 196, 30), new MstStageDrop(30, 180, 1, 1, 0, 1, 14, 0),
        new MstStageDrop(31, 190, 2, 1, 15, 3, 87, 53), new MstStageDrop(32, 200, 2, 1, 30, 1, 29, 45), new MstStageDrop(33, 210, 2, 1, 30, 3, 197, 45),
        new MstStageDrop(34, 220, 1, 1, 0, 1, 6, 0), new MstStageDrop(35, 228, 2, 1, 30, 3, 131, 45), new MstStageDrop(36, 235, 1, 1, 0, 1, 9, 0),
        new MstStageDrop(37, 250, 2, 1, 30, 1, 31, 45), new MstStageDrop(38, 258, 2, 1, 50, 3, 233, 30), new MstStageDrop(39, 265, 1, 1, 0, 1, 10, 0),
        new MstStageDrop(40, 272, 2, 1, 30, 3, 198, 45), new MstStageDrop(41, 280, 1, 1, 0, 1, 15, 0), new MstStageDrop(42, 290, 1, 1, 0, 1, 21, 0),
        new MstStageDrop(43, 295, 2, 1, 30, 3, 180, 45), new MstStageDrop(44, 300, 2, 1, 50, 1, 30, 60), new MstStageDrop(45, 325, 2, 1, 30, 3, 378, 45),
        new MstStageDrop(46, 350, 2, 1, 30, 1, 22, 45), new MstStageDrop(47, 375, 2, 1, 20, 3, 401, 38), new MstStageDrop(48, 400, 2, 1, 20, 1, 20, 38),
    };

    /// <summary>
    /// Same tier rule as GetContestStageCoin. With rows 1, 10, 20, 30, 40, 50 and 100, stage 49
    /// uses row 40 and stage 120 uses row 100.
    /// </summary>
    public static MstStageCoin GetPuzzleStageCoin(int id)
    {
        MstStageCoin result = null;
        for (int i = 0, n = PuzzleStageCoinList.Count; i < n; i++)
        {
            if (PuzzleStageCoinList[i].id <= id && (result == null || result.id < PuzzleStageCoinList[i].id))
            {
                result = PuzzleStageCoinList[i];
            }
        }
        // Ids below the first tier get the last row in list order. An empty list throws here as
        // well.
        if (result == null)
        {
            result = PuzzleStageCoinList[PuzzleStageCoinList.Count - 1];
        }
        return result;
    }

    /// <summary>
    /// Same rule as AddSrvContestCoin, for the puzzle tiers.
    /// </summary>
    public static void AddSrvPuzzleCoin(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstStageCoin stageCoin = new MstStageCoin(srvList[i]);
            int index = PuzzleStageCoinList.FindIndex(x => x.id == stageCoin.id);
            if (index >= 0)
            {
                PuzzleStageCoinList[index] = stageCoin;
            }
            else
            {
                PuzzleStageCoinList.Add(stageCoin);
            }
        }
    }

    /// <summary>
    /// Lookup is by stageId, but AddSrvPuzzleDrop matches existing rows by id. A server row with a
    /// new id and an already used stageId is appended, and this loop still returns the earlier row
    /// for that stageId. A stage with no row gives null, with no fallback to a nearby stage as
    /// GetPuzzleStageCoin has.
    /// </summary>
    public static MstStageDrop GetPuzzleStageDropFromStageId(int stageId)
    {
        for (int i = 0, n = PuzzleStageDropList.Count; i < n; i++)
        {
            if (PuzzleStageDropList[i].stageId == stageId)
            {
                return PuzzleStageDropList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Rows are upserted on id, while GetPuzzleStageDropFromStageId reads them by stageId. Keep one
    /// row per stageId, or the later row is never returned.
    /// </summary>
    public static void AddSrvPuzzleDrop(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstStageDrop stageDrop = new MstStageDrop(srvList[i]);
            int index = PuzzleStageDropList.FindIndex(x => x.id == stageDrop.id);
            if (index >= 0)
            {
                PuzzleStageDropList[index] = stageDrop;
            }
            else
            {
                PuzzleStageDropList.Add(stageDrop);
            }
        }
    }
    #endregion

    #region 着せ替え
    /// <summary>
    /// Built-in rows are created from an id alone. AddSrvDress replaces them with server rows
    /// matched on id.
    /// </summary>
    public static readonly List<MstDress> DressList = new List<MstDress>()
    {
        new MstDress(1), new MstDress(2), new MstDress(3), new MstDress(4), new MstDress(5), new MstDress(6), new MstDress(7), new MstDress(8), new MstDress(9), new MstDress(10),
        new MstDress(11), new MstDress(12), new MstDress(13), new MstDress(14), new MstDress(15), new MstDress(16), new MstDress(17), new MstDress(18), new MstDress(19), new MstDress(20),
        new MstDress(21), new MstDress(22), new MstDress(23), new MstDress(24), new MstDress(25), new MstDress(26), new MstDress(27), new MstDress(28), new MstDress(29), new MstDress(30),
        new MstDress(31), new MstDress(32), new MstDress(33), new MstDress(34), new MstDress(35), new MstDress(36), new MstDress(37), new MstDress(38), new MstDress(39), new MstDress(40),
        new MstDress(41), new MstDress(42), new MstDress(43), new MstDress(44), new MstDress(45), new MstDress(46), new MstDress(47), new MstDress(48), new MstDress(49), new MstDress(50),
        new MstDress(51), new MstDress(52), new MstDress(53), new MstDress(54), new MstDress(55), new MstDress(56), new MstDress(57), new MstDress(58), new MstDress(59), new MstDress(60),
        new MstDress(61), new MstDress(62), new MstDress(63), new MstDress(64), new MstDress(65), new MstDress(66), new MstDress(67), new MstDress(68), new MstDress(69), new MstDress(70),
        new MstDress(71), new MstDress(72), new MstDress(73), new MstDress(74), new MstDress(75), new MstDress(76), new MstDress(77), new MstDress(78), new MstDress(79), new MstDress(80),
        new MstDress(81), new MstDress(82), new MstDress(83), new MstDress(84), new MstDress(85), new MstDress(86), new MstDress(87), new MstDress(88),
    };

    /// <summary>
    /// Gives null for an id with no row.
    /// </summary>
    public static MstDress GetMstDress(int id)
    {
        for (int i = 0, n = DressList.Count; i < n; i++)
        {
            if (DressList[i].id == id)
            {
                return DressList[i];
            }
        }
        return null;
    }

    public static void AddSrvDress(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstDress dress = new MstDress(srvList[i]);
            int index = DressList.FindIndex(x => x.id == dress.id);
            if (index >= 0)
            {
                DressList[index] = dress;
            }
            else
            {
                DressList.Add(dress);
            }
        }
    }
    #endregion

    #region バッジ
    /// <summary>
    /// Achievement and event badges live in separate lists, so the same id can exist in both. The
    /// isEvent flag decides which list GetMstBadge searches.
    /// </summary>
    public static readonly List<MstBadge> AchieveBadgeList = new List<MstBadge>()
    {
        new MstBadge(1, "ab1", "abd1"), new MstBadge(2, "ab2", "abd2"), new MstBadge(3, "ab3", "abd3"), new MstBadge(4, "ab4", "abd4"), new MstBadge(5, "ab5", "abd5"),
        new MstBadge(6, "ab6", "abd6"), new MstBadge(7, "ab7", "abd7"), new MstBadge(8, "ab8", "abd8"), new MstBadge(9, "ab9", "abd9"), new MstBadge(10, "ab10", "abd10"),
        new MstBadge(11, "ab11", "abd11"), new MstBadge(12, "ab12", "abd12"), new MstBadge(13, "ab13", "abd13"), new MstBadge(14, "ab14", "abd14"), new MstBadge(15, "ab15", "abd15"),
        new MstBadge(16, "ab16", "abd16"), new MstBadge(17, "ab17", "abd17"), new MstBadge(18, "ab18", "abd18"), new MstBadge(19, "ab19", "abd19"), new MstBadge(20, "ab20", "abd20"),
        new MstBadge(21, "ab21", "abd21"), new MstBadge(22, "ab22", "abd22"), new MstBadge(23, "ab23", "abd23"), new MstBadge(24, "ab24", "abd24"), new MstBadge(25, "ab25", "abd25"),
        new MstBadge(26, "ab26", "abd26"), new MstBadge(27, "ab27", "abd27"), new MstBadge(28, "ab28", "abd28"), new MstBadge(29, "ab29", "abd29"), new MstBadge(30, "ab30", "abd30"),
        new MstBadge(31, "ab31", "abd31"), new MstBadge(32, "ab32", "abd32"), new MstBadge(33, "ab33", "abd33"), new MstBadge(34, "ab34", "abd34"), new MstBadge(35, "ab35", "abd35"),
        new MstBadge(36, "ab36", "abd36"), new MstBadge(37, "ab37", "abd37"), new MstBadge(38, "ab38", "abd38"), new MstBadge(39, "ab39", "abd39"), new MstBadge(40, "ab40", "abd40"),
        new MstBadge(41, "ab41", "abd41"), new MstBadge(42, "ab42", "abd42"), new MstBadge(43, "ab43", "abd43"), new MstBadge(44, "ab44", "abd44"), new MstBadge(45, "ab45", "abd45"),
        new MstBadge(46, "ab46", "abd46"), new MstBadge(47, "ab47", "abd47"), new MstBadge(48, "ab48", "abd48"), new MstBadge(49, "ab49", "abd49"), new MstBadge(50, "ab50", "abd50"),
        new MstBadge(51, "ab51", "abd51"), new MstBadge(52, "ab52", "abd52"), new MstBadge(53, "ab53", "abd53"), new MstBadge(54, "ab54", "abd54"), new MstBadge(55, "ab55", "abd55"),
        new MstBadge(56, "ab56", "abd56"), new MstBadge(57, "ab57", "abd57"), new MstBadge(58, "ab58", "abd58"), new MstBadge(59, "ab59", "abd59"), new MstBadge(60, "ab60", "abd60"),
        new MstBadge(61, "ab61", "abd61"), new MstBadge(62, "ab62", "abd62"), new MstBadge(63, "ab63", "abd63"), new MstBadge(64, "ab64", "abd64"), new MstBadge(65, "ab65", "abd65"),
        new MstBadge(66, "ab66", "abd66"), new MstBadge(67, "ab67", "abd67"), new MstBadge(68, "ab68", "abd68"), new MstBadge(69, "ab69", "abd69"), new MstBadge(70, "ab70", "abd70"),
        new MstBadge(71, "ab71", "abd71"), new MstBadge(72, "ab72", "abd72"), new MstBadge(73, "ab73", "abd73"), new MstBadge(74, "ab74", "abd74"), new MstBadge(75, "ab75", "abd75"),
        new MstBadge(76, "ab76", "abd76"), new MstBadge(77, "ab77", "abd77"), new MstBadge(78, "ab78", "abd78"), new MstBadge(79, "ab79", "abd79"), new MstBadge(80, "ab80", "abd80"),
        new MstBadge(81, "ab81", "abd81"), new MstBadge(82, "ab82", "abd82"), new MstBadge(83, "ab83", "abd83"), new MstBadge(84, "ab84", "abd84"), new MstBadge(85, "ab85", "abd85"),
        new MstBadge(86, "ab86", "abd86"), new MstBadge(87, "ab87", "abd87"), new MstBadge(88, "ab88", "abd88"), new MstBadge(89, "ab89", "abd89"), new MstBadge(90, "ab90", "abd90"),
    };

    public static readonly List<MstBadge> EventBadgeList = new List<MstBadge>()
    {
        new MstBadge(1, "eb1", "ebd1"), new MstBadge(2, "eb2", "ebd2"), new MstBadge(3, "eb3", "ebd3"), new MstBadge(4, "eb4", "ebd4"), new MstBadge(5, "eb5", "ebd5"),
    };

    /// <summary>
    /// An id that is present only in the other list gives null.
    /// </summary>
    public static MstBadge GetMstBadge(int id, bool isEvent)
    {
        List<MstBadge> list = isEvent ? EventBadgeList : AchieveBadgeList;
        for (int i = 0, n = list.Count; i < n; i++)
        {
            if (list[i].id == id)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Only the event list takes server rows. Achievement badges come only from the built-in table.
    /// </summary>
    public static void AddSrvEventBadge(SrvData data)
    {
        if (data == null || data.dataList == null)
        {
            return;
        }

        List<MstSrv> srvList = data.dataList;
        for (int i = 0, n = srvList.Count; i < n; i++)
        {
            MstBadge badge = new MstBadge(srvList[i]);
            int index = EventBadgeList.FindIndex(x => x.id == badge.id);
            if (index >= 0)
            {
                EventBadgeList[index] = badge;
            }
            else
            {
                EventBadgeList.Add(badge);
            }
        }
    }
    #endregion
}
