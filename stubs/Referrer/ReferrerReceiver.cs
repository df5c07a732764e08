// Stands in for the Android install-referrer plugin (the native class <package>.referrer.ReferrerReceiver that Referrer asks):
// holds the referrer type the install came with until the game removes it.

public static class ReferrerReceiver
{
    /// <summary>The end of the native class name the game asks AndroidJavaClass for.</summary>
    public const string ClassName = ".referrer.ReferrerReceiver";

    /// <summary>
    /// The referrer type the store handed to this install (null: none), set by a test or the player.
    /// </summary>
    public static string ReferrerType { get; set; }

    public static object CallStatic(string methodName)
    {
        switch (methodName)
        {
            case "getReferrerType":
                return ReferrerType;
            case "removeReferrerType":
                ReferrerType = null;
                break;
        }
        return null;
    }
}
