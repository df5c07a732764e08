/*
 * Deserialised list of server master records, each carrying a "[spl]"-joined data string.
 */
using System;

public class MstSrvJson : JALNEDOR.Json.JsonBase
{
    public System.Collections.Generic.List<MstSrv> dataList;
}

[System.Serializable]
public class MstSrv
{
    public int id;
    public string data;
    public int version;
    public int need_app_ver;

    /// <summary>
    /// 分割したデータ文字列の配列.
    /// </summary>
    public string[] GetSplitData()
    {
        // StringSplitOptions.None keeps empty pieces, so "a[spl][spl]b" gives three entries with
        // an empty middle one.
        return data.Split(Separator, StringSplitOptions.None);
    }

    public static readonly string[] Separator = new[] { "[spl]" };
}
