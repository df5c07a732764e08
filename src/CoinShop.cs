/*
 * Runs the coin shop, where gems buy coin packs from a fixed product list. Open builds one node
 * per product the first time, by cloning a template, and shows the list. A node click calls
 * ClickNode, which opens the gem shop when gems are short or otherwise remembers the product and
 * shows it for confirmation; Buy then spends the gems and shows the result. Buy works on the
 * product stored by ClickNode, so it must follow it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// コインショップ画面.
/// </summary>
public class CoinShop : MonoBehaviour
{
	[SerializeField]
	private Window				listWindow = default;
	[SerializeField]
	private CoinShopNode		nodeBase = default;
	private bool				isLoad;

	// 商品リスト
	public static readonly List<Product> ProductList = new List<Product>()
	{
		new Product( 1, -2525,     2500 ),
		new Product( 2, -2525,     5250 ),
		new Product( 3, -2525,     11250 ),
		new Product( 4, -2525,     26000 ),
		new Product( 5, -2525,     60000 ),
		new Product( 6, -2525,     135000 ),
	};

	/// <summary>
	/// コインショップ商品.
	/// </summary>
	public class Product
	{
		public int		id;
		public int		price;
		public int		volume;

		public Product( int id, int price, int volume )
		{
			this.id		= id;
			this.price	= price;
			this.volume	= volume;
		}
	}


	/// <summary>
	/// ウィンドウを開く.
	/// </summary>
	public void Open()
	{
		CreateNode();
		listWindow.openFlag = true;
	}

	/// <summary>
	/// ウィンドウに表示するノードを生成.
	/// </summary>
	private void CreateNode()
	{
		// ロード済みなら何もしない
		if( isLoad )
		{
			return;
		}

		// テンプレートをアクティブにして、クローン後、非アクティブにする
		nodeBase.gameObject.SetActive( true );

		for( int i = 0, max = ProductList.Count; i < max; ++i )
		{
			CoinShopNode node = Instantiate( nodeBase );
			// Passing false keeps the clone's local layout values under the template's parent.
			node.transform.SetParent( nodeBase.transform.parent, false );
			node.Initialize( ProductList[i] );
		}

		nodeBase.gameObject.SetActive( false );
		isLoad = true;
	}

	[SerializeField]
	private Window					confirmWindow = default;
	[SerializeField]
	private CoinShopNode			confirmNode = default;
	[SerializeField]
	private DiamondShop				diamondShop = default;
	private Product					currentProduct;

	/// <summary>
	/// ノードクリック.
	/// </summary>
	public void ClickNode( Product product )
	{
		// ジェム不足の場合はジェムショップを開く
		if( product.price > SaveData.Instance.diamond )
		{
			diamondShop.Open();
			return;
		}

		currentProduct				= product;

		confirmNode.Initialize( product );

		confirmWindow.openFlag = true;
	}

	[SerializeField]
	private Window					resultWindow = default;
	[SerializeField]
	private CoinShopNode			resultNode = default;


	/// <summary>
	/// 購入.
	/// </summary>
	public void Buy()
	{
		// 確認ウィンドウを閉じる.
		confirmWindow.openFlag		= false;

		// 購入.
		BuyManager.BuyItem( BuyManager.Category.Coin, ItemID.None, currentProduct.volume, BuyManager.CurrencyType.Diamond, currentProduct.price, true );

		// 結果ウィンドウを開く.
		resultNode.Initialize( currentProduct );
		resultWindow.openFlag				= true;
	}
}
