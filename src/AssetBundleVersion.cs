/// <summary>
/// Pairs an asset bundle URL with the version number to request it at.
/// </summary>
public class AssetBundleVersion
{
    public AssetBundleVersion(string url, int version)
    {
        this.url = url;
        this.version = version;
    }

    public string url;
    public int version;
}
