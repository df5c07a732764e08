/// MstBuilding.cs

/// <summary>
/// マスターデータ-建物種類
/// </summary>
public class MstBuilding
{
    public int id;            /* ID */
    public int category;        /* ビルのカテゴリ */
    public int type;            /* ビルののどの種類か */
    public int itemId;            /* 建物ID */
    public string name;            /* 建物名 */
    public int rare;            /* レア度 0:ノーマル1:レア2:超レア3:激レア */
    public int moneyType;        /* 通貨の種類 */
    public int money;            /* 購入費用 */
    public int bottom;            /* 0:上はみ出し 1:足元hがない 2:足元hあり(陣地に含まれる) */
    public int reverce;            /* 0:普通 1:左右反転する */
    public int releaseLv;        /* 開放プレイヤーレベル */
    public int aniNo;            /* 建物アニメ番号 */
    public int newFlag;            /* 新機能は1 旧機能は0 渡す時は必要ない */
    public int soundId;            /* サウンドID */
    public int charm;            /* 建物魅力 */
    public int element;            /* 建物属性1:猫2:犬3:兎4:人5:狐6:狸7:栗鼠8:建7:岩石9:ロボ10:惑星2 */
    public int eventId;            /* イベントで使用する建物タイプ0は普通の建物*/
    public int eventDisp;        /* 表示制御 */
    public int atlas;            /* アトラス番号 */
    public string soundName;        /* サウンドリソース名 */

    /// <summary>コンストラクタ</summary>
    public MstBuilding (int id, int category, int type, int itemId, string name, int rare, int moneyType, int money, int bottom, int reverce, int releaseLv, int aniNo, int newFlag, int soundId, int charm, int element)
    {
        // Sets the sixteen shared fields, then leaves eventId, eventDisp and atlas at 0 and
        // soundName as an empty string rather than null.
        Initialize(id, category, type, itemId, name, rare, moneyType, money, bottom, reverce, releaseLv, aniNo, newFlag, soundId, charm, element);

        eventId = 0;
        eventDisp = 0;
        atlas = 0;
        soundName = string.Empty;
    }

    /// <summary>コンストラクタ</summary>
    public MstBuilding (int id, int category, int type, int itemId, string name, int rare, int moneyType, int money, int bottom, int reverce, int releaseLv, int aniNo, int newFlag, int soundId, int charm, int element, int eventId, int eventDisp)
    {
        // Same as the shorter overload, except that eventId and eventDisp come from the caller;
        // atlas still defaults to 0.
        Initialize(id, category, type, itemId, name, rare, moneyType, money, bottom, reverce, releaseLv, aniNo, newFlag, soundId, charm, element);

        this.eventId = eventId;
        this.eventDisp = eventDisp;
        atlas = 0;
        soundName = string.Empty;
    }

    /// <summary>コンストラクタ</summary>
    public MstBuilding (int id, int category, int type, int itemId, string name, int rare, int moneyType, int money, int bottom, int reverce, int releaseLv, int aniNo, int newFlag, int soundId, int charm, int element, int eventId, int eventDisp, int atlas)
    {
        // This is the longest numeric overload, so soundName is the only field left at its empty
        // default.
        Initialize(id, category, type, itemId, name, rare, moneyType, money, bottom, reverce, releaseLv, aniNo, newFlag, soundId, charm, element);

        this.eventId = eventId;
        this.eventDisp = eventDisp;
        this.atlas = atlas;
        soundName = string.Empty;
    }

    /// <summary>コンストラクタ</summary>
    public MstBuilding (MstSrv mstSrv)
    {
        // The id comes from the record itself and not from the split data, so index 0 of the split
        // array holds category.
        id = mstSrv.id;

        // Fields are filled by position. If the array is short, the missing fields keep their type
        // defaults: 0 for numbers and null for name and soundName, unlike the empty string set by
        // the other constructors. Entries after index 18 are ignored.
        string[] tmp = mstSrv.GetSplitData();
        for (int i = 0; i < tmp.Length; i++)
        {
            switch (i)
            {
                // int.Parse throws on non-numeric text or on values outside the int range, so one
                // bad column aborts the whole constructor.
                case 0:    category    = int.Parse(tmp[i]);    break;
                case 1:    type        = int.Parse(tmp[i]);    break;
                case 2:    itemId      = int.Parse(tmp[i]);    break;
                case 3:    name        = tmp[i];               break;
                case 4:    rare        = int.Parse(tmp[i]);    break;
                case 5:    moneyType   = int.Parse(tmp[i]);    break;
                case 6:    money       = int.Parse(tmp[i]);    break;
                case 7:    bottom      = int.Parse(tmp[i]);    break;
                case 8:    reverce     = int.Parse(tmp[i]);    break;
                case 9:    releaseLv   = int.Parse(tmp[i]);    break;
                case 10:   aniNo       = int.Parse(tmp[i]);    break;
                case 11:   newFlag     = int.Parse(tmp[i]);    break;
                case 12:   soundId     = int.Parse(tmp[i]);    break;
                case 13:   charm       = int.Parse(tmp[i]);    break;
                case 14:   element     = int.Parse(tmp[i]);    break;
                case 15:   eventId     = int.Parse(tmp[i]);    break;
                case 16:   eventDisp   = int.Parse(tmp[i]);    break;
                case 17:   atlas       = int.Parse(tmp[i]);    break;
                case 18:   soundName   = tmp[i];               break;
            }
        }
    }

    /// <summary>名前の取得</summary>
    public string GetName ()
    {
        // The server localization is tried first. If it returns the key unchanged, that counts as
        // no entry, and the result of the local Localization lookup is returned instead.
        string buf = LocalizationSrv.GetText(name);
        if (buf == name)    buf             = Localization.GetText(name);
        return buf;
    }

    /// <summary>売却金額取得</summary>
    public int salePrice
    {
        // Integer division truncates. A money of 10 gives 1, 25 gives 2, any value from 0 to 9
        // gives 0, and negative values round toward zero.
        get{ return money / 10; }
    }

    /// <summary>初期化</summary>
    private void Initialize (int id, int category, int type, int itemId, string name, int rare, int moneyType, int money, int bottom, int reverce, int releaseLv, int aniNo, int newFlag, int soundId, int charm, int element)
    {
        // Only the sixteen fields shared by the numeric constructors are set here; each caller
        // assigns eventId, eventDisp, atlas and soundName itself.
        this.id = id;
        this.category = category;
        this.type = type;
        this.itemId = itemId;
        this.name = name;
        this.rare = rare;
        this.moneyType = moneyType;
        this.money = money;
        this.bottom = bottom;
        this.reverce = reverce;
        this.releaseLv = releaseLv;
        this.aniNo = aniNo;
        this.newFlag = newFlag;
        this.soundId = soundId;
        this.charm = charm;
        this.element = element;
    }
}
