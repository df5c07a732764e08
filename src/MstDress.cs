/// <summary>
/// Master record for a dress, holding only an id and an atlas number. Atlas defaults to 0 unless it
/// is passed in or read from the first column of a server record's split data, where int.Parse
/// throws on non-numeric text.
/// </summary>
public class MstDress
{
    public int id;
    public int atlas;

    public MstDress (int id)
    {
        this.id = id;
        atlas = 0;
    }

    /// <summary>コンストラクタ</summary>
    public MstDress (int id, int atlas)
    {
        this.id = id;
        this.atlas = atlas;
    }

    /// <summary>コンストラクタ</summary>
    public MstDress (MstSrv mstSrv)
    {
        id = mstSrv.id;

        string[] tmp = mstSrv.GetSplitData();
        for (int i = 0; i < tmp.Length; i++)
        {
            switch (i)
            {
                case 0:    atlas   = int.Parse(tmp[i]);    break;
            }
        }
    }
}
