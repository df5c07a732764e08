/*
 * Displays one coin product and sends clicks back to the owning shop. Initialize stores the
 * product and fills the icon, volume and optional price; Click passes the stored product to
 * CoinShop.ClickNode.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コインショップのノード.
/// </summary>
public class CoinShopNode : MonoBehaviour
{
	[SerializeField]
	private CoinShop			coinShop = default;
	[SerializeField]
	private Image				iconImage = default;
	[SerializeField]
	private Text				volumeText = default;
	[SerializeField]
	private Text				priceText = default;

	private const string		imageName = "shop_icon_coin_";

	private CoinShop.Product	product;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize( CoinShop.Product product )
	{
		this.product = product;

		// The icon name ends in the product id, so id 3 loads "shop_icon_coin_3".
		iconImage.sprite = SpriteAtlasHolder.Instance.GetUISprite( imageName + product.id );
		volumeText.text = "x" + product.volume;
		// The price label is optional and skipped when unassigned.
		if( priceText != null )
		{
			priceText.text = product.price.ToString();
		}
	}

	/// <summary>
	/// ボタンクリック.
	/// </summary>
	public void Click()
	{
		coinShop.ClickNode( product );
	}
}
