/// <summary>
/// Kinds of notification badge (UINotice); the name is part of the badge's PlayerPrefs key.
/// </summary>
public enum UINoticeType
{
    /// <summary>
    /// The sum of the badges counted into the total.
    /// </summary>
    All,
    UnreadNews,
    FinishCoupling,
    GrowthBaby,
    UnapprovedFriend,
}
