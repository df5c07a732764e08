/// <summary>
/// Master data categories by their server id (Version/GetVersion, Version/GetMstData). Ids 1 to
/// EventBadge are loaded in this order by AssetLoadManager; the name is part of the PlayerPrefs
/// keys of the saved version and data.
/// </summary>
public enum VersionCategory
{
    Asset = 1,
    Localization = 2,
    Building = 3,
    Cat = 4,
    Dress = 5,
    PuzzleCoin = 6,
    PuzzleDrop = 7,
    Stage = 8,
    CatLevel = 9,
    ContestCoin = 10,
    Contest = 11,
    EventBadge = 12,

    /// <summary>
    /// From here on the versions belong to data loaded elsewhere (gacha, events...), not by
    /// AssetLoadManager.
    /// </summary>
    LoginBonus = 13,
}
