/// <summary>
/// Stage drop master record, built from explicit values or from a server row whose fields are, in
/// order, stageId, first, needStar, rate, itemCategory, itemId and relief; first is true only for
/// the value 1, and itemCategory is cast to BuyManager.Category.
/// </summary>
public class MstStageDrop {
    public int id;
    public int stageId;
    public bool first;
    public int needStar;
    public int rate;
    public BuyManager.Category itemCategory;
    public int itemId;
    public int relief;

    public MstStageDrop(int id, int stageId, int first, int needStar, int rate, int itemCategory, int itemId, int relief) {
        this.id = id;
        this.stageId = stageId;
        this.first = (first == 1);
        this.needStar = needStar;
        this.rate = rate;
        this.itemCategory = (BuyManager.Category)itemCategory;
        this.itemId = itemId;
        this.relief = relief;
    }

    public MstStageDrop(MstSrv mstSrv) {
        id = mstSrv.id;
        string[] splits = mstSrv.GetSplitData();
        // Fields are read by position; a shorter row leaves later fields at their defaults, and a
        // non-numeric field makes int.Parse throw.
        for (int i = 0, cnt = splits.Length; i < cnt; i++) {
            switch (i) {
            case 0:
                stageId = int.Parse(splits[i]);
                break;
            case 1:
                first = (int.Parse(splits[i]) == 1);
                break;
            case 2:
                needStar = int.Parse(splits[i]);
                break;
            case 3:
                rate = int.Parse(splits[i]);
                break;
            case 4:
                itemCategory = (BuyManager.Category)int.Parse(splits[i]);
                break;
            case 5:
                itemId = int.Parse(splits[i]);
                break;
            case 6:
                relief = int.Parse(splits[i]);
                break;
            }
        }
    }
}
