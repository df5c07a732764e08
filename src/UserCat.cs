/*
 * Serializable wrapper around a list of cat records.
 */
using System.Collections.Generic;

/// <summary>有効猫情報</summary>
[System.Serializable]
public class UserCat {
    public List<UserCatData> data;
}
