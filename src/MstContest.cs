/*
 * Describes one contest master row: its stage placement, its unlock requirements and its point
 * thresholds for bronze, silver and gold. The unlock requirements are a prerequisite contest,
 * element cats at a cat level, and cat and building counts. Rows are built from explicit values or
 * from a server row read by field position. GetNeedElement parses the element requirement string,
 * and GetRank maps a score to a rank using the thresholds.
 */
using System;
using System.Collections.Generic;

public class MstContest
{
    private enum DataIdx
    {
        StageId,
        Category,
        Name,
        Level,
        ReleaseId,
        NeedLevel,
        NeedElement,
        Cat,
        Building,
        Gold,
        Silver,
        Bronze,
        BonusElement1,
        BonusElement2,
    }

    public int id;
    public int stageId;
    public int category;
    public string name;
    public int level;
    public int releaseId;
    public int needLevel;
    public string needElement;
    public int cat;
    public int building;
    public int gold;
    public int silver;
    public int bronze;
    public int bonusElement1;
    public int bonusElement2;

    public MstContest(int id, int stageId, int category, string name, int level, int releaseId, int needLevel, string needElement, int cat, int building, int gold, int silver, int bronze, int bonusElement1, int bonusElement2)
    {
        this.id = id;
        this.stageId = stageId;
        this.category = category;
        this.name = name;
        this.level = level;
        this.releaseId = releaseId;
        this.needLevel = needLevel;
        this.needElement = needElement;
        this.cat = cat;
        this.building = building;
        this.gold = gold;
        this.silver = silver;
        this.bronze = bronze;
        this.bonusElement1 = bonusElement1;
        this.bonusElement2 = bonusElement2;
    }

    public MstContest(MstSrv mstSrv)
    {
        this.id = mstSrv.id;

        string[] data = mstSrv.GetSplitData();

        // Server fields are matched by position to the DataIdx order, so a column order that
        // differs from the enum fills the wrong fields.
        for (int i = 0, count = data.Length; i < count; ++i)
        {
            switch (i)
            {
                case (int)DataIdx.StageId: stageId = int.Parse(data[i]); break;
                case (int)DataIdx.Category: category = int.Parse(data[i]); break;
                case (int)DataIdx.Name: name = data[i]; break;
                case (int)DataIdx.Level: level = int.Parse(data[i]); break;
                case (int)DataIdx.ReleaseId: releaseId = int.Parse(data[i]); break;
                case (int)DataIdx.NeedLevel: needLevel = int.Parse(data[i]); break;
                case (int)DataIdx.NeedElement: needElement = data[i]; break;
                case (int)DataIdx.Cat: cat = int.Parse(data[i]); break;
                case (int)DataIdx.Building: building = int.Parse(data[i]); break;
                case (int)DataIdx.Gold: gold = int.Parse(data[i]); break;
                case (int)DataIdx.Silver: silver = int.Parse(data[i]); break;
                case (int)DataIdx.Bronze: bronze = int.Parse(data[i]); break;
                case (int)DataIdx.BonusElement1: bonusElement1 = int.Parse(data[i]); break;
                case (int)DataIdx.BonusElement2: bonusElement2 = int.Parse(data[i]); break;
            }
        }
    }

    /// <summary>
    /// Builds a new array on each read, ordered bronze, silver, gold.
    /// </summary>
    public int[] rank
    {
        get
        {
            return new int[]
{
                bronze, silver, gold
            };
        }
    }

    public string GetName()
    {
        string text = LocalizationSrv.GetText(name);
        if (text == name)
        {
            text = Localization.GetText(name);
        }
        return text;
    }

    /// <summary>
    /// One element requirement. Its level is copied from needLevel, so every entry of a contest has
    /// the same level.
    /// </summary>
    public struct NeedElement
    {
        public int element;
        public int num;
        public int level;
    }

    /// <summary>
    /// needElement holds comma-separated entries of the form element_num, so "3_2,5_1" gives two
    /// cats of element 3 and one of element 5. A null or empty string gives an empty list. Entries
    /// with fewer than two parts are skipped, extra parts are ignored, and a part that fails to
    /// parse leaves 0.
    /// </summary>
    public List<NeedElement> GetNeedElement()
    {
        List<NeedElement> list = new List<NeedElement>();

        if (string.IsNullOrEmpty(needElement))
        {
            return list;
        }

        string[] array = needElement.Split(new char[]
        {
            ','
        });

        if (array == null || array.Length == 0)
        {
            return list;
        }

        for (int i = 0, count = array.Length; i < count; ++i)
        {
            string[] data = array[i].Split(new char[]
            {
                '_'
            });

            if (data == null || data.Length < 2)
            {
                continue;
            }

            NeedElement create = new NeedElement();
            int.TryParse(data[0], out create.element);
            int.TryParse(data[1], out create.num);
            create.level = needLevel;
            list.Add(create);
        }

        return list;
    }

    /// <summary>
    /// Thresholds are checked from gold down, and a point equal to a threshold meets it. With gold
    /// 100, silver 60 and bronze 30, 75 points gives Silver, 100 gives Gold and 10 gives
    /// Participation.
    /// </summary>
    public int GetRank(int point)
    {
        if (gold <= point)
        {
            return (int)Rank.Gold;
        }
        if (silver <= point)
        {
            return (int)Rank.Silver;
        }
        if (bronze <= point)
        {
            return (int)Rank.Bronze;
        }
        return (int)Rank.Participation;
    }
}
