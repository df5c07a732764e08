/// <summary>
/// 着せ替えアイテム
/// </summary>
[System.Serializable]
public class UserDressData : UserDataBase
{
    public int itemNo;  //アイテム番号
    public int identity;    //個体ナンバー
    /// <summary>
    /// Defaults to -1, so a dress made with the parameterless constructor starts out in storage.
    /// </summary>
    public int useFlag = -1;    //0:使用中 -1:保管 -2:廃棄
    public int catNo;  //装着している猫番号
    public int catIdentity; //装着している猫個体ナンバー
    public int typeSort;    //タイプソートフラグ
    public int value1;
    public int value2;


    public UserDressData()
    {

    }

    public UserDressData(int itemNo, int identity, int useFlag, int typeSort)
    {
       this.itemNo = itemNo;
       this.identity = identity;
       this.useFlag = useFlag;
       this.typeSort = typeSort;
    }

    /// <summary>
    /// Returns the dress to storage and detaches it from any cat; item number, identity and
    /// typeSort are kept.
    /// </summary>
    public void Initialize()
    {
        useFlag = -1;
        catNo = 0;
        catIdentity = 0;
    }

    /// <summary>
    /// Marks the dress discarded and detaches it from its cat.
    /// </summary>
    public void Erase()
    {
        useFlag = -2;
        catNo = 0;
        catIdentity = 0;
    }
    /// <summary>
    /// Orders by itemNo, then typeSort, then identity, and returns 0 only when all three are equal.
    /// </summary>
    public static int CompareSort(UserDressData a, UserDressData b)
    {
        if (a.itemNo < b.itemNo)
        {
            return -1;
        }
        else if (a.itemNo > b.itemNo)
        {
            return 1;
        }

        if (a.typeSort < b.typeSort)
        {
            return -1;
        }
        else if (a.typeSort > b.typeSort)
        {
            return 1;
        }

        if (a.identity < b.identity)
        {
            return -1;
        }
        else if (a.identity > b.identity)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// 使用している猫かどうか
    /// </summary>
    public bool CheckUseCatData(UserCatData userCat)
    {
        // True only when the dress is in use and the link holds both ways: the dress names this
        // cat by number and identity, and the cat's effectId and effectIdentity name this dress.
        return ((useFlag == 0) && (catNo == userCat.catNo) && (catIdentity == userCat.identity)  && (itemNo == userCat.effectId) && (identity == userCat.effectIdentity));
    }

    /// <summary>
    /// Joins the eight fields with underscores in declaration order, so code reading the string
    /// must use the same order.
    /// </summary>
    public override string ConvertToString()
    {
        string work = itemNo.ToString();
        work += "_" + identity.ToString();
        work += "_" + useFlag.ToString();
        work += "_" + catNo.ToString();
        work += "_" + catIdentity.ToString();
        work += "_" + typeSort.ToString();
        work += "_" + value1.ToString();
        work += "_" + value2.ToString();
        return work;
    }
}
