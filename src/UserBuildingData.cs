/// <summary>
/// Holds one owned building's saved state: item number, identity, use state (0 in use, -1 stored,
/// -2 discarded), placement x, y, r and added charm. Initialize returns it to storage and clears
/// placement and charm but keeps favorite; Erase also clears favorite. CompareSort orders by
/// itemNo, then typeSort, then identity. ConvertToString joins all eleven fields with underscores
/// in declaration order, so any code reading that string depends on this order.
/// </summary>
[System.Serializable]
public class UserBuildingData : UserDataBase
{
	public int itemNo;	//アイテム番号
	public int identity;   //個体固有ID
    public int useFlag; //0:使用中 -1:保管 -2:廃棄
	public int x;
	public int y;
	public int r;
    public int charm;
    public int favorite;
    public int typeSort;
    public int value1;
    public int value2;

	public UserBuildingData()
	{

	}

	public UserBuildingData(int itemNo, int identity, int useFlag, int typeSort)
	{
		this.itemNo = itemNo;
		this.identity = identity;
		this.useFlag = useFlag;
        this.typeSort = typeSort;
    }

	public void Initialize()
	{
		useFlag = -1;
		x = 0;
		y = 0;
		r = 0;
		charm = 0;
	}

	public void Erase()
	{
		useFlag = -2;
		x = 0;
		y = 0;
		r = 0;
		charm = 0;
		favorite = 0;
	}

	public static int CompareSort(UserBuildingData a, UserBuildingData b)
	{
		if(a.itemNo < b.itemNo)
		{
			return -1;
		}
		else if(a.itemNo > b.itemNo)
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

    public override string ConvertToString()
    {
        string work = itemNo.ToString();
        work += "_" + identity.ToString();
        work += "_" + useFlag.ToString();
        work += "_" + x.ToString();
        work += "_" + y.ToString();
        work += "_" + r.ToString();
        work += "_" + charm.ToString();
        work += "_" + favorite.ToString();
        work += "_" + typeSort.ToString();
        work += "_" + value1.ToString();
        work += "_" + value2.ToString();

        return work;
    }
}
