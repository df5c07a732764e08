/*
 * Serializable wrapper around the saved list of building records.
 */
using System.Collections.Generic;

/// <summary>有効建物情報</summary>
[System.Serializable]
public class UserBuilding {
    public List<UserBuildingData> data;
}
