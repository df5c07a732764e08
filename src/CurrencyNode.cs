/*
 * Displays a cost line as a currency or item icon with a number. The Price overload forwards to
 * the currency overload, which looks up the currency icon; the Item overload instead shows the
 * item's sprite and its volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyNode : MonoBehaviour
{
    [SerializeField]
    Image currencyImage;
    [SerializeField]
    Text priceText;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(BuyManager.Price price)
    {
        this.Initialize(price.currencyType, price.price);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(BuyManager.CurrencyType currencyType, int price)
    {
        this.currencyImage.sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon(currencyType);
        this.priceText.text = price.ToString();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(BuyManager.Item price)
    {
        this.currencyImage.sprite = BuyManager.GetSprite(price);
        this.priceText.text = price.itemVolume.ToString();
    }
}
