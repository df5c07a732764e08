/*
 * Abstract base for serializable user records that convert themselves to strings.
 */
using UnityEngine;

/// <summary>ユーザーデータ</summary>
[System.Serializable]
public abstract class UserDataBase {
    public const string Separator = "_";
    /// <summary>文字列に変換</summary>
    public abstract string ConvertToString();
}
