/// <summary>
/// History codes sent with MainManager.SendShareHst: what was shared. The number is the one in the
/// share text keys (s1_ studio capture, s2_ album picture).
/// </summary>
public static class HstManager
{
    public static class ShareCategory
    {
        public const int Studio = 1;
        public const int Album = 2;
    }
}
