/// <summary>
/// Holds a stage's coin rewards. Values come in directly or from split server data in the order
/// first, rank3, rank2, rank1, and missing entries stay 0. GetCoin adds cumulatively and adds first
/// only on a first clear: with rank3 5, rank2 3, rank1 2 and first 10, a first clear at rank 2
/// gives 15.
/// </summary>
public class MstStageCoin
{
	public int id;
    public int first;
	public int rank3;
    public int rank2;
    public int rank1;

	public MstStageCoin(int id, int first, int rank3, int rank2, int rank1)
	{
		this.id = id;
        this.first = first;
		this.rank3 = rank3;
        this.rank2 = rank2;
        this.rank1 = rank1;
	}

	public MstStageCoin(MstSrv mstSrv)
	{
        id = mstSrv.id;

        string[] sa = mstSrv.GetSplitData();
		for (int i = 0; i < sa.Length; i += 1)
		{
			switch(i)
			{
			case 0:
                first = int.Parse(sa[i]);
				break;
			case 1:
                rank3 = int.Parse(sa[i]);
				break;
			case 2:
                rank2 = int.Parse(sa[i]);
				break;
            case 3:
                rank1 = int.Parse(sa[i]);
                break;
			}
		}
	}

    public int GetCoin(int rank, bool first)
	{
		int value = 0;
        if (rank >= 3)
		{
            value += rank3;
		}

        if (rank >= 2)
        {
            value += rank2;
        }

        if (rank >= 1)
        {
            value += rank1;
        }

        if(first == true)
        {
            value += this.first;
        }
		return value;
	}
}
