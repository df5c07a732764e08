/*
 * Fills one row of a purchase or sale confirmation. The shop setup shows the total price and
 * quantity, the sale setup shows the sale price and rarity stars, and the item setup shows a
 * BuyManager item's sprite and volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyConfirmNode : MonoBehaviour
{
    [SerializeField]
    Image itemImage;
    [SerializeField]
    Image currencyImage;
    [SerializeField]
    Text priceText;
    [SerializeField]
    Text volumeText;
    [SerializeField]
    GameObject[] starObjects;

    public void InitializeShop(MstBuilding mstBuilding, int count)
    {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding);
        currencyImage.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon((BuyManager.CurrencyType)mstBuilding.moneyType);
        // The total price is the unit money times count; for example, 150 and 3 show 450 with x3.
        priceText.text = (mstBuilding.money * count).ToString();
        volumeText.text = "x" + count.ToString();
    }

    public void InitializeSale(MstBuilding mstBuilding)
    {
        itemImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding);
        priceText.text = mstBuilding.salePrice.ToString();

        for(int i = 0, max = starObjects.Length; i < max; i++)
        {
            // Star i is shown while i is below rare, so rare 2 lights the first two stars and
            // hides the rest.
            starObjects[i].SetActive(i < mstBuilding.rare);
        }
    }

    public void Initialize(BuyManager.Item item)
    {
        itemImage.sprite = BuyManager.GetSprite(item);
        volumeText.text = "x" + item.itemVolume.ToString();
    }
}
