/*
 * Serializable wrapper around a list of dress records.
 */
using System.Collections.Generic;

/// <summary>有効着せ替え情報</summary>
[System.Serializable]
public class UserDress {
    public List<UserDressData> data;
}
