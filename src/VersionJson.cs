/// <summary>
/// Deserialised list of master data ids paired with their version numbers.
/// </summary>
public class VersionJson : JALNEDOR.Json.JsonBase
{
    public System.Collections.Generic.List<VersionDto> versionList;
}

[System.Serializable]
public class VersionDto
{
    public int id;

    // マスタのバージョン.
    public int version;
}
