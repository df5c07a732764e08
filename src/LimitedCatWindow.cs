/*
 * Runs the limited-time cat offer: it fetches the current offer from the server on Start, gates
 * the header button and its notice, and fills the shop window when opened. Buying sends a second
 * request, and its success handler updates local save data. The offer and a server-time anchor are
 * kept in static fields, so they are shared by every instance of the window. The isConnect flag
 * blocks a purchase while a request is in flight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LimitedCatWindow : MonoBehaviour
{
    /// <summary>
    /// Offer entry as received from the server; finish_datetime stays a string until FinishDatetime
    /// parses it.
    /// </summary>
    [Serializable]
    public class MstLimitedCatDto
    {
        public int id;
        public int android;
        public int ios;
        public int cat_no;
        public int price;
        public string finish_datetime;
        
        DateTime datetime;

        public DateTime FinishDatetime
        {
            get
            {
                // The default DateTime value marks "not parsed yet", so parsing happens once and
                // later reads use the cached value; DateTime.Parse throws if the string is not in
                // a recognisable format.
                if (this.datetime == default(DateTime))
                {
                    this.datetime = DateTime.Parse(this.finish_datetime);
                }

                return this.datetime;
            }
        }
    }

    public class LimitedCatJson : JALNEDOR.Json.JsonBase
    {
        public bool isNone;
        public MstLimitedCatDto mstLimitedCat;
    }

    [SerializeField]
    Button headerButton;
    [SerializeField]
    GameObject headerNotice;
    /// <summary>
    /// Set while a request is pending: from Start until GetLimitedCat answers, and from ClickBuy
    /// until BuyLimitedCat answers. ClickBuy returns early while it is set.
    /// </summary>
    bool isConnect;
    [SerializeField]
    Window shopWindow;
    [SerializeField]
    Image[] catImages;
    [SerializeField]
    Text nameText;
    [SerializeField]
    Text[] priceTexts;
    [SerializeField]
    Text[] padPointTexts;
    [SerializeField]
    Text leftTimeText;
    [SerializeField]
    Text finishTimeText;
    [SerializeField]
    Window possessionWindow;
    [SerializeField]
    Window updateWindow;
    [SerializeField]
    LackWindow lackWindow;
    [SerializeField]
    Window confirmWindow;
    [SerializeField]
    Window resultWindow;

    /// <summary>
    /// Static, so the fetched offer outlives this component and is reused by later Open calls
    /// without another request.
    /// </summary>
    static LimitedCatJson limitedCatJson;
    static DateTime serverDatetime = DateTime.Now;
    static DateTime deviceDatetime = DateTime.Now;

    /// <summary>
    /// Estimated server time: the last server time plus how far the device clock has moved since it
    /// was stored. For example, server 12:00 stored at device 9:00, read at device 9:30, gives
    /// 12:30. The setter resets both anchors together.
    /// </summary>
    static DateTime currentDatetime 
    {
        get
        {
            return serverDatetime + (DateTime.Now - deviceDatetime);
        }
        set
        {
            serverDatetime = value;
            deviceDatetime = DateTime.Now;
        }
    }

    void Start()
    {
        this.isConnect = true;
        this.headerNotice.SetActive(false);
        // The failure callback only clears isConnect, so the header button stays as the scene left
        // it and Open later shows an error because limitedCatJson is still null.
        new JALNEDOR.Json.JsonController<LimitedCatJson>(JALNEDOR.Url.User("GetLimitedCat"), this.SuccessGetLimitedCat, () => {
            this.isConnect = false;
        }, "generate_id", MainManager.User.GenerateId, "os", 0);
    }

    void SuccessGetLimitedCat(LimitedCatJson json)
    {
        this.isConnect = false;

        // On a null response, the static offer and time anchor keep their previous values.
        if (json == null) return;

        limitedCatJson = json;
        currentDatetime = JALNEDOR.Json.JsonBase.CurrentDatetime;

        // True when the server offer has a higher id than the last one this device has opened,
        // which means the player has not seen this offer yet.
        bool addFlag = SaveData.Instance.newestLimitedCat < limitedCatJson.mstLimitedCat.id;
        // Enabled only when an offer exists and the player either does not own the cat yet or the
        // offer is new. The notice is touched only in the enabled case, so a disabled button keeps
        // its notice hidden from Start.
        this.headerButton.interactable = (!limitedCatJson.isNone && (!CheckPossessionCat(json.mstLimitedCat.cat_no) || addFlag));
        if (this.headerButton.interactable) this.headerNotice.SetActive(addFlag);
    }

    bool CheckPossessionCat(int catNo)
    {
        return (SaveData.Instance.GetCatPossesionNum(catNo) > 0);
    }

    /// <summary>
    /// Fills the shop window from the cached offer and opens it. If the cat number is missing from
    /// local master data, only updateWindow opens.
    /// </summary>
    public void Open()
    {
        if (limitedCatJson == null)
        {
            LoadingWindow.OpenError();
            return;
        }

        MstCat mstCat = MstData.GetMstCat(limitedCatJson.mstLimitedCat.cat_no);
        if (mstCat == null)
        {
            this.updateWindow.openFlag = true;
            return;
        }

        // Opening records this offer id as seen, so later SuccessGetLimitedCat calls no longer
        // raise the notice for it.
        if (SaveData.Instance.newestLimitedCat < limitedCatJson.mstLimitedCat.id)
        {
            SaveData.Instance.newestLimitedCat = limitedCatJson.mstLimitedCat.id;
            this.headerNotice.SetActive(false);
        }
        
        Sprite icon = SpriteAtlasHolder.Instance.GetCatIcon(mstCat.id);
        for (int i = 0, max = this.catImages.Length; i < max; i++)
        {
            this.catImages[i].sprite = icon;
        }

        this.nameText.text = mstCat.GetName();

        for (int i = 0, max = this.padPointTexts.Length; i < max; i++)
        {
            this.padPointTexts[i].text = SaveData.Instance.padPoint.ToString();
        }
        for (int i = 0, max = this.priceTexts.Length; i < max; i++)
        {
            this.priceTexts[i].text = limitedCatJson.mstLimitedCat.price.ToString();
        }

        // Remaining time uses the server-corrected clock, not the raw device clock.
        TimeSpan leftTimeSpan = limitedCatJson.mstLimitedCat.FinishDatetime - currentDatetime;
        string countText = string.Empty;
        // Shows only the largest nonzero unit. For 2 days 5 hours it shows 2 with t394; for 3
        // hours 40 minutes it shows 3 with t395; for 25 minutes it shows 25 with t396. Day counts
        // are capped at 99.
        if (leftTimeSpan.Days > 0)
        {
            if (leftTimeSpan.Days >= 99)
            {
                countText = "99" + Localization.GetText("t394");
            }
            else
            {
                countText = leftTimeSpan.Days.ToString() + Localization.GetText("t394");
            }
        }
        else if (leftTimeSpan.Hours > 0)
        {
            countText = leftTimeSpan.Hours.ToString() + Localization.GetText("t395");
        }
        else if (leftTimeSpan.Minutes > 0)
        {
            countText = leftTimeSpan.Minutes.ToString() + Localization.GetText("t396");
        }
        else
        {
            // Reached when less than a minute is left or the offer has already passed (every
            // component is zero or negative), so the display never drops below 1 with t396.
            countText = "1" + Localization.GetText("t396");
        }
        this.leftTimeText.text = Localization.GetText("t393") + countText;

        // Because of the operator grouping, the " (JST)" suffix is added only to the non-Japanese
        // format.
        this.finishTimeText.text = (SaveData.Instance.japanese) ? limitedCatJson.mstLimitedCat.FinishDatetime.ToString("yyy/M/d H:mm") : limitedCatJson.mstLimitedCat.FinishDatetime.ToString("MMM/d/yyy H:mm") + " (JST)";

        this.shopWindow.openFlag = true;

        // An owned cat still opens the shop, then possessionWindow opens once the shop finishes
        // opening; the header button is disabled as well.
        if (CheckPossessionCat(limitedCatJson.mstLimitedCat.cat_no))
        {
            this.headerButton.interactable = false;
            this.shopWindow.openCompleteEvent.AddListener(() => {
                this.possessionWindow.openFlag = true;
            });
        }
    }

    public void ClosePossession()
    {
        this.shopWindow.openFlag = false;
        this.possessionWindow.openFlag = false;
    }

    public void ClickBuy()
    {
        // When CheckCurrency returns true for the offer price, no request is sent.
        if (this.lackWindow.CheckCurrency(0, 0, limitedCatJson.mstLimitedCat.price)) return;
        if (this.isConnect) return;
        this.isConnect = true;

        new JALNEDOR.Json.JsonController<JALNEDOR.Json.JsonBase>(JALNEDOR.Url.User("BuyLimitedCat"), this.SuccessBuyLimitedCat, () => {
            LoadingWindow.OpenError();
            this.isConnect = false;
        }, "generate_id", MainManager.User.GenerateId, "mst_id", limitedCatJson.mstLimitedCat.id);
    }

    /// <summary>
    /// Runs after a successful purchase. It closes the confirm and shop windows, shows the result,
    /// and applies the cost and the new cat to local save data without waiting for a refreshed
    /// response.
    /// </summary>
    void SuccessBuyLimitedCat(JALNEDOR.Json.JsonBase json)
    {
        this.isConnect = false;

        this.confirmWindow.openFlag = false;
        this.resultWindow.openFlag = true;
        this.shopWindow.openFlag = false;
        this.headerButton.interactable = false;

        // The pad point balance is lowered locally by the offer price, so the UI matches the
        // purchase right away.
        SaveData.Instance.padPoint -= limitedCatJson.mstLimitedCat.price;
        BuyManager.AddItem(BuyManager.Category.Cat, limitedCatJson.mstLimitedCat.cat_no, 1);

        SoundManager.PlaySe("UseDiamond");

        // Marks the shared offer as gone, so the next SuccessGetLimitedCat must replace it before
        // it can be shown again.
        limitedCatJson.isNone = true;
        limitedCatJson.mstLimitedCat = null;
    }
}
