/*
 * One diamond shop entry that holds a store Product and its ProductDto, shows the icon, volume and
 * localized price, and hands itself to DiamondShop.Buy when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using JALNEDOR.Purchase4;

public class DiamondShopNode : MonoBehaviour 
{
    [SerializeField] DiamondShop diamondShop;
    [SerializeField] Image iconImage;
    [SerializeField] Text volumeText;
    [SerializeField] Text priceText;

    const string imageName = "shop_icon_diamond_";

    public Product product
    {
        get;
        private set;
    }

    public ProductDto productDto
    {
        get;
        private set;
    }

    public void Initialize( Product product,ProductDto productDto )
    {
        this.product = product;
        this.productDto = productDto;

        // The icon is chosen by price, so a price of 120 loads "shop_icon_diamond_120".
        iconImage.sprite = SpriteAtlasHolder.Instance.GetUISprite( imageName + productDto.price.ToString() );
        volumeText.text = "x" + productDto.volume.ToString();

        // Some entries have no price text, and for those the localized price is not set.
        if( priceText != null )
        {
            priceText.text = product.metadata.localizedPriceString;
        }
    }

    public void Click()
    {
        diamondShop.Buy(this);
    }

}
