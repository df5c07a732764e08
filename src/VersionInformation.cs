/// <summary>
/// This build of the app: master rows and gacha rows that need a later app version are left out.
/// </summary>
public static class VersionInformation
{
    /// <summary>
    /// App version code, as Post.AppVerCode sends it.
    /// </summary>
    public const int Version = 23;
}
