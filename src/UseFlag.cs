/// <summary>
/// Where an owned cat, building or dress is, as stored in the user data's int useFlag
/// (0: house, 1: studio, -1: stored, -2: discarded). The names are the ones each caller uses for
/// the same place.
/// </summary>
public enum UseFlag
{
    /// <summary>廃棄</summary>
    Relinquish = -2,

    /// <summary>保管</summary>
    Unused = -1,
    PutAway = -1,
    NotPlacement = -1,

    /// <summary>ハウスに配置・使用中</summary>
    House = 0,
    house = 0,
    Placement = 0,
    Use = 0,
    Get = 0,
    Put = 0,

    /// <summary>スタジオ(庭)に配置</summary>
    Studio = 1,
    studio = 1,
    Yard = 1,
    Out = 1,
}
