/// <summary>
/// Badge master record, built from fields or a server row of name, description and atlas number;
/// its text getters try server localization first.
/// </summary>
public class MstBadge {
    public int id;
    public string name;
    public string des;
    public int atlas;

    public MstBadge(int id, string name, string des) {
        this.id = id;
        this.name = name;
        this.des = des;
    }

    public MstBadge(MstSrv mstSrv) {
        id = mstSrv.id;
        string[] splits = mstSrv.GetSplitData();
        // Fields are read by position; missing trailing fields keep their defaults and extra ones
        // are ignored.
        for (int i = 0, cnt = splits.Length; i < cnt; i++) {
            switch (i) {
            case 0:
                name = splits[i];
                break;
            case 1:
                des = splits[i];
                break;
            case 2:
                atlas = int.Parse(splits[i]);
                break;
            }
        }
    }

    public string GetName() {
        string text = LocalizationSrv.GetText(name);

        // When the server lookup returns the key unchanged, the local Localization table is tried.
        if (text == name) {
            text = Localization.GetText(name);
        }

        return text;
    }

    public string GetDes() {
        string text = LocalizationSrv.GetText(des);

        if (text == des) {
            text = Localization.GetText(des);
        }

        return text;
    }
}
