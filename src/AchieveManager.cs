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
    /// The total each type needs for its steps 1 to StepMax, in type order.
    /// </summary>
    private static readonly int[][] StepCounts =
    {
        new[] { 3, 7, 30, 100, 365 },       // TotalLogin
        new[] { 10, 50, 100, 200, 300 },    // PuzzleStar
        new[] { 10, 50, 100, 300, 500 },    // PuzzleClear
        new[] { 10, 50, 100, 300, 500 },    // PuzzleGameOver
        new[] { 10, 50, 100, 300, 500 },    // ItemUse
        new[] { 5, 10, 20, 30, 50 },        // CatType
        new[] { 10, 30, 50, 100, 200 },     // BuildingType
        new[] { 5, 10, 30, 50, 80 },        // DressType
        new[] { 10, 50, 100, 200, 500 },    // CatCharmLevel
        new[] { 1, 5, 10, 30, 50 },         // ClearContestEasy
        new[] { 1, 5, 10, 30, 50 },         // ClearContestNormal
        new[] { 1, 5, 10, 30, 50 },         // ClearContestHard
        new[] { 1, 5, 10, 30, 50 },         // ClearContestVeryHard
        new[] { 10, 50, 100, 300, 500 },    // PolishSpring
        new[] { 10, 50, 100, 300, 500 },    // PolishSummer
        new[] { 10, 50, 100, 300, 500 },    // PolishAutumn
        new[] { 10, 50, 100, 300, 500 },    // PolishWinter
        new[] { 1, 10, 50, 100, 300 },      // TotalCapture
    };

    /// <summary>
    /// The step a total of the type has reached: how many of its StepCounts it has passed.
    /// </summary>
    public static int GetStep(AchieveType achieveType, int count)
    {
        int[] counts = StepCounts[(int)achieveType - 1];
        int step = 0;
        while (step < counts.Length && counts[step] <= count)
        {
            step++;
        }
        return step;
    }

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
