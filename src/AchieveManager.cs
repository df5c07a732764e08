using System.Collections.Generic;

/// <summary>
/// Achievement badges. Each achievement type climbs in steps (its reached step is saved per type by
/// SaveData.SetAchieveStep); each badge of MstData.AchieveBadgeList belongs to one type and is won
/// at one step of it.
/// </summary>
public static class AchieveManager
{
    /// <summary>
    /// Achievement types, from 1: the saved steps are indexed by type - 1, so new types go at the
    /// end. Each stands for one of the totals SaveData keeps (logins, puzzle stars and clears, kinds
    /// of cats, buildings and dresses owned, contests cleared, polish counts, captures...).
    /// </summary>
    public enum AchieveType
    {
        TotalLogin = 1,
        PuzzleStar,
        PuzzleClear,
        PuzzleGameOver,
        ItemUse,
        CatType,
        BuildingType,
        DressType,
        CatCharmLevel,
        ClearContestEasy,
        ClearContestNormal,
        ClearContestHard,
        ClearContestVeryHard,
        PolishSpring,
        PolishSummer,
        PolishAutumn,
        PolishWinter,
        TotalCapture,
    }

    /// <summary>
    /// One badge: won once the saved step of its type reaches step.
    /// </summary>
    public class Achieve
    {
        public AchieveType achieveType;
        /// <summary>
        /// Badge id (MstData.AchieveBadgeList).
        /// </summary>
        public int id;
        public int step;

        public Achieve(AchieveType achieveType, int id, int step)
        {
            this.achieveType = achieveType;
            this.id = id;
            this.step = step;
        }
    }

    /// <summary>
    /// Badges per type; badge ids run through the types in order, StepMax to a type.
    /// </summary>
    private const int StepMax = 5;

    /// <summary>
    /// Every achievement badge, in badge id order.
    /// </summary>
    public static readonly List<Achieve> AchieveList = CreateAchieveList();

    private static List<Achieve> CreateAchieveList()
    {
        var list = new List<Achieve>();
        for (int i = 0, max = MstData.AchieveBadgeList.Count; i < max; i++)
        {
            int id = MstData.AchieveBadgeList[i].id;
            list.Add(new Achieve((AchieveType)((id - 1) / StepMax + 1), id, (id - 1) % StepMax + 1));
        }
        return list;
    }
}
