/// <summary>
/// Codes shared across the game's history rows.
/// </summary>
public static class Overall
{
    /// <summary>
    /// Where a picture was shared (MainManager.SendShareHst); ResultWindow sends 3 for its tweets.
    /// </summary>
    public static class ShareType
    {
        public const int Twitter = 3;
    }
}
