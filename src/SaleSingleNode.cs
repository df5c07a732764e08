/*
 * Renders a single-item sale: the first item's icon and volume, the price entries, the discount
 * label and a lock state. Currency nodes are pooled from a hidden template as in the bundle node.
 * The sale locks if any item would go over its possession cap, or it is disabled once the purchase
 * limit is reached. Click and SetSelect report to SaleWindow or toggle the highlight.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaleSingleNode : MonoBehaviour
{
    [SerializeField]
    SaleWindow saleWindow;
    [SerializeField]
    Image itemImage;
    [SerializeField]
    Text volumeText;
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

    List<CurrencyNode> currencyNodeList = new List<CurrencyNode>();

    public SaleWindow.MstSaleDataDto mstSaleDataDto { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(SaleWindow.MstSaleDataDto mstSaleDataDto)
    {
        this.mstSaleDataDto = mstSaleDataDto;

        // アイテム画像
        List<BuyManager.Item> itemData = mstSaleDataDto.itemData;
        // Reads index 0 directly, so itemData must contain at least one entry; any other entries
        // only affect the lock check.
        this.itemImage.sprite = BuyManager.GetSprite(itemData[0]);
        this.volumeText.text = "x" + itemData[0].itemVolume.ToString();

        // 価格
        List<BuyManager.Price> priceData = mstSaleDataDto.priceData;
        // The template is shown during cloning and hidden at the end; pooled nodes beyond the
        // price count are hidden, not destroyed.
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
        // The cap rules match the bundle node: wall and floor buildings (category 3), other
        // buildings and cats each have their own maximum.
        for (int i = 0, max = itemData.Count; i < max; i++)
        {
            int possesionNum = BuyManager.GetPossesionNum(itemData[i]);
            switch (itemData[i].itemCategory)
            {
                case BuyManager.Category.Building:
                    var mstBuilding = MstData.GetMstBuilding(itemData[i].itemId);
                    // Moves to the next item, so a building missing from master data does not lock
                    // the sale.
                    if (mstBuilding == null) continue;
                    if (mstBuilding.category == 3)
                    {
                        // With a cap of 5, owning 4 and a volume of 2, 5 is less than 6, so the
                        // sale locks.
                        isLock = (MstData.MaxPossesionWallAndFloor < possesionNum + itemData[i].itemVolume);
                    }
                    else
                    {
                        isLock = (MstData.MaxPossesionBuilding < possesionNum + itemData[i].itemVolume);
                    }
                    break;
                case BuyManager.Category.Cat:
                    isLock = (MstData.CatTypeCapacityMax < possesionNum + itemData[i].itemVolume);
                    break;
            }
            // isLock is overwritten for each item, so stopping at the first lock is what keeps it
            // true.
            if (isLock) break;
        }

        if (mstSaleDataDto.discount > 0)
        {
            this.discountText.text = mstSaleDataDto.discount.ToString() + "%OFF";
        }
        else
        {
            this.discountText.text = string.Empty;
        }

        // A buy_limit of 0 means there is no limit; otherwise the button stays enabled only while
        // buy_count is below buy_limit.
        this.button.interactable = (!isLock && (mstSaleDataDto.buy_limit == 0 || mstSaleDataDto.buy_limit > mstSaleDataDto.buy_count));
        this.lockObject.SetActive(!this.button.interactable);
        if (isLock)
        {
            // A cap lock shows t419 without naming items; a purchase-limit lock shows t558.
            this.lockText.text = Localization.GetText("t419");
        }
        else
        {
            this.lockText.text = Localization.GetText("t558");
        }

        Utility.SetActive(this.selectObjects, false);
    }

    /// <summary>
    /// クリック時
    /// </summary>
    public void Click()
    {
        this.saleWindow.ClickSingleNode(this.mstSaleDataDto);
    }

    /// <summary>
    /// 選択時
    /// </summary>
    public void SetSelect(bool active)
    {
        Utility.SetActive(this.selectObjects, active);
    }
}
