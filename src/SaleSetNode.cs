/*
 * Renders one bundled sale in the shop: its name and position, an icon and a text line per item,
 * the price entries, a discount label, and a lock state. Icons, text lines and currency nodes are
 * cloned from hidden template objects on first use. They are kept in lists and reused on later
 * Initialize calls, with extra ones hidden. The lock check compares owned count plus bundle volume
 * against the cap for each item's kind and lists every item that would go over. Click and
 * SetSelect hand the sale back to SaleWindow or toggle the highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaleSetNode : MonoBehaviour
{
    [SerializeField]
    SaleWindow saleWindow;
    [SerializeField]
    Text nameText;
    [SerializeField]
    Text indexText;
    [SerializeField]
    Image itemImageBase;
    [SerializeField]
    Text productNameTextBase;
    [SerializeField]
    CurrencyNode currencyNodeBase;
    [SerializeField]
    Text discountText;
    [SerializeField]
    Button button;
    [SerializeField]
    GameObject lockObject;
    [SerializeField]
    Text lockText;
    [SerializeField]
    GameObject[] selectObjects;

    /// <summary>
    /// Above this many items, LayoutIcon switches from one row to two staggered rows.
    /// </summary>
    const int SingleMax = 4;
    const float HeightSpan = 70f;
    const float WidthSpan = 70f;

    /// <summary>
    /// Pools of cloned UI elements that only grow. Clones stay under the template's parent and are
    /// reused by index on later Initialize calls.
    /// </summary>
    List<Image> itemImageList = new List<Image>();
    List<Text> productNameTextList = new List<Text>();
    List<CurrencyNode> currencyNodeList = new List<CurrencyNode>();

    public SaleWindow.MstSaleDataDto mstSaleDataDto { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(SaleWindow.MstSaleDataDto mstSaleDataDto, int index, int num)
    {
        this.mstSaleDataDto = mstSaleDataDto;

        this.nameText.text = Localization.GetLanguageText(mstSaleDataDto.name);
        // Displays the position as index/num, for example 2/5.
        this.indexText.text = index.ToString() + "/" + num.ToString();

        // アイテム画像
        List<BuyManager.Item> itemData = mstSaleDataDto.itemData;
        // The template is shown during cloning and hidden again afterwards, so only the clones
        // appear.
        this.itemImageBase.gameObject.SetActive(true);
        for (int i = 0, max = itemData.Count; i < max; i++)
        {
            if (this.itemImageList.Count <= i)
            {
                Image instanceImage = Instantiate(this.itemImageBase);
                instanceImage.transform.SetParent(this.itemImageBase.transform.parent, false);
                this.itemImageList.Add(instanceImage);
            }

            this.itemImageList[i].sprite = BuyManager.GetSprite(itemData[i]);
            this.itemImageList[i].gameObject.SetActive(true);
        }
        // Clones left over from an earlier, larger sale are hidden, not destroyed.
        for (int i = itemData.Count, max = this.itemImageList.Count; i < max; i++)
        {
            this.itemImageList[i].gameObject.SetActive(false);
        }
        this.itemImageBase.gameObject.SetActive(false);
        // Only the first itemData.Count icons are positioned; the hidden ones keep their old
        // positions.
        this.LayoutIcon(this.itemImageList, itemData.Count);

        // 説明テキスト
        this.productNameTextBase.gameObject.SetActive(true);
        for (int i = 0, max = itemData.Count; i < max; i++)
        {
            if (this.productNameTextList.Count <= i)
            {
                Text instanceText = Instantiate(this.productNameTextBase);
                instanceText.transform.SetParent(this.productNameTextBase.transform.parent, false);
                this.productNameTextList.Add(instanceText);
            }

            this.productNameTextList[i].text = "・" + BuyManager.GetName(itemData[i]) + " x" + itemData[i].itemVolume.ToString();
            this.productNameTextList[i].gameObject.SetActive(true);
        }
        for (int i = itemData.Count, max = this.productNameTextList.Count; i < max; i++)
        {
            this.productNameTextList[i].gameObject.SetActive(false);
        }
        this.productNameTextBase.gameObject.SetActive(false);

        // 価格
        List<BuyManager.Price> priceData = mstSaleDataDto.priceData;
        this.currencyNodeBase.gameObject.SetActive(true);
        for (int i = 0, max = priceData.Count; i < max; i++)
        {
            if (this.currencyNodeList.Count <= i)
            {
                CurrencyNode instanceCurrencyNode = Instantiate(this.currencyNodeBase);
                instanceCurrencyNode.transform.SetParent(this.currencyNodeBase.transform.parent, false);
                this.currencyNodeList.Add(instanceCurrencyNode);
            }

            this.currencyNodeList[i].Initialize(priceData[i]);
            this.currencyNodeList[i].gameObject.SetActive(true);
        }
        for (int i = priceData.Count, max = this.currencyNodeList.Count; i < max; i++)
        {
            this.currencyNodeList[i].gameObject.SetActive(false);
        }
        this.currencyNodeBase.gameObject.SetActive(false);

        // ロック
        bool isLock = false;
        // Collects the names of every item that would exceed its cap, one per line with a size 19
        // rich text tag, for the lock message.
        string cappedItemsText = string.Empty;
        for (int i = 0, max = itemData.Count; i < max; i++)
        {
            int possesionNum = BuyManager.GetPossesionNum(itemData[i]);
            switch (itemData[i].itemCategory)
            {
                case BuyManager.Category.Building:
                    var mstBuilding = MstData.GetMstBuilding(itemData[i].itemId);
                    // Inside the switch, continue moves to the next item, so a building id missing
                    // from master data never locks the sale.
                    if (mstBuilding == null) continue;
                    // Buildings in category 3 use the wall and floor cap; every other building
                    // uses the general building cap.
                    if (mstBuilding.category == 3)
                    {
                        // Locks when the current count plus the bundle's volume would exceed the
                        // cap. For example, with a cap of 5, owning 4 and a volume of 2, 5 is less
                        // than 6 and the sale locks.
                        if (MstData.MaxPossesionWallAndFloor < possesionNum + itemData[i].itemVolume)
                        {
                            isLock = true;
                            if (!string.IsNullOrEmpty(cappedItemsText))
                            {
                                cappedItemsText += "\n";
                            }
                            cappedItemsText += "<size=19>・" + BuyManager.GetName(itemData[i]) + "</size>";
                        }
                    }
                    else
                    {
                        if (MstData.MaxPossesionBuilding < possesionNum + itemData[i].itemVolume)
                        {
                            isLock = true;
                            if (!string.IsNullOrEmpty(cappedItemsText))
                            {
                                cappedItemsText += "\n";
                            }
                            cappedItemsText += "<size=19>・" + BuyManager.GetName(itemData[i]) + "</size>";
                        }
                    }
                    break;
                // Cats are checked against the per-type cat capacity. Categories other than
                // Building and Cat never lock.
                case BuyManager.Category.Cat:
                    if (MstData.CatTypeCapacityMax < possesionNum + itemData[i].itemVolume)
                    {
                        isLock = true;
                        if (!string.IsNullOrEmpty(cappedItemsText))
                        {
                            cappedItemsText += "\n";
                        }
                        cappedItemsText += "<size=19>・" + BuyManager.GetName(itemData[i]) + "</size>";
                    }
                    break;
            }
        }

        // Shows, for example, "30%OFF" for a discount of 30; zero or less clears the label.
        if (mstSaleDataDto.discount > 0)
        {
            this.discountText.text = mstSaleDataDto.discount.ToString() + "%OFF";
        }
        else
        {
            this.discountText.text = string.Empty;
        }

        // A buy_limit of 0 means there is no limit. Otherwise buying stays open only while
        // buy_count is below it; a limit of 3 with 3 buys disables the button.
        this.button.interactable = (!isLock && (mstSaleDataDto.buy_limit == 0 || mstSaleDataDto.buy_limit > mstSaleDataDto.buy_count));
        // The lock overlay appears whenever the button is disabled, whether by a cap or by the
        // purchase limit.
        this.lockObject.SetActive(!this.button.interactable);
        // A cap lock shows t561 followed by the capped item list; a purchase-limit lock shows
        // t558.
        if (isLock)
        {
            this.lockText.text = Localization.GetText("t561") + "\n\n" + cappedItemsText;
        }
        else
        {
            this.lockText.text = Localization.GetText("t558");
        }

        Utility.SetActive(this.selectObjects, false);
    }

    /// <summary>
    /// アイコンの配置
    /// </summary>
    /// <param name="list"></param>
    /// <param name="num"></param>
    void LayoutIcon(List<Image> list, int num)
    {
        // Icons are placed relative to the parent's center, with 70 units per icon slot.
        if (SingleMax < num)
        {
            // Two staggered rows at half spacing: x is -17.5*(num-1) + 35*i, and even indexes sit
            // at y -35 while odd ones sit at y 35. With 6 items, x runs from -87.5 to 87.5 in
            // steps of 35.
            for (int i = 0, max = num; i < max; i++)
            {
                ((RectTransform) list[i].transform).SetLocalPosition(-(HeightSpan / 4) * (num - 1) + i * (HeightSpan / 2), -HeightSpan / 2 + (i % 2) * HeightSpan);
            }
        }
        else
        {
            // One centered row: x is -35*(num-1) + 70*i, so 3 items sit at -70, 0 and 70.
            for (int i = 0, max = num; i < max; i++)
            {
                ((RectTransform)list[i].transform).SetLocalPosition(-(HeightSpan / 2) * (num - 1) + i * HeightSpan, 0f);
            }
        }
    }

    /// <summary>
    /// クリック時
    /// </summary>
    public void Click()
    {
        this.saleWindow.ClickSetNode(this.mstSaleDataDto);
    }

    /// <summary>
    /// 選択時
    /// </summary>
    public void SetSelect(bool active)
    {
        Utility.SetActive(this.selectObjects, active);
    }
}
