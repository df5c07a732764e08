using UnityEngine;
using JALNEDOR.Purchase4;
using JALNEDOR.Purchase4.Android.Consumable;

/// <summary>
/// ジェムショップ画面.
/// Loads the store's diamond products, builds a node for each and buys one
/// through the store; the diamonds are credited only after the server has checked the receipt.
/// </summary>
public class DiamondShop : MonoBehaviour
{
	[SerializeField]
	private Window				listWindow = default;
	[SerializeField]
	private DiamondShopNode		nodeBase = default;
	[SerializeField]
	private Window				resultWindow = default;
	[SerializeField]
	private DiamondShopNode		resultNode = default;
	/// <summary>
	/// Set once the nodes have been built, so reopening does not load them again.
	/// </summary>
	private bool				isLoad;
	private ProductLoader		loader;

	/// <summary>
	/// ウィンドウを開く.
	/// </summary>
	public void Open()
	{
		listWindow.openFlag = true;

		// ロード済みなら何もしない
		if( isLoad )
		{
			return;
		}

		LoadingWindow.OpenLoad();
		loader = new ProductLoader( MainManager.User.GenerateId, SuccessLoad, FailedLoad );
	}

	/// <summary>
	/// 商品読み込み成功.
	/// One node per product of the server's list, with the store's product.
	/// </summary>
	private void SuccessLoad( IPurchase purchase )
	{
		LoadingWindow.CloseLoad();

		// テンプレートをアクティブにして、クローン後、非アクティブにする
		nodeBase.gameObject.SetActive( true );

		ProductDto[] productList = loader.ProductJson.productList;
		for( int i = 0, max = productList.Length; i < max; ++i )
		{
			DiamondShopNode node = Instantiate( nodeBase );
			node.transform.SetParent( nodeBase.transform.parent, false );
			node.Initialize( purchase.GetProduct( productList[i].productId ), productList[i] );
		}

		nodeBase.gameObject.SetActive( false );
		isLoad = true;
	}

	private void FailedLoad( IPurchase purchase )
	{
		LoadingWindow.CloseLoad();
		LoadingWindow.OpenError();
	}

	/// <summary>
	/// 購入.
	/// The store answers later: SuccessBuy after the server's receipt check, else FailedBuy.
	/// </summary>
	public void Buy( DiamondShopNode node )
	{
		LoadingWindow.OpenLoad();
		new ProductBuyer( MainManager.User.GenerateId, node.productDto.productId, ( purchase ) => SuccessBuy( node ), FailedBuy );
	}

	/// <summary>
	/// 購入成功.
	/// Credits the product's diamonds and records the purchase.
	/// </summary>
	private void SuccessBuy( DiamondShopNode node )
	{
		LoadingWindow.CloseLoad();

		int before = SaveData.Instance.diamond;
		BuyManager.AddItem( BuyManager.Category.Diamond, ItemID.None, node.productDto.volume );
		BuyManager.SendHst( (int)BuyManager.Category.Diamond, ItemID.None, node.productDto.volume, (int)BuyManager.CurrencyType.None, node.productDto.price, before );
		AppsFlyerCustom.Purchase( node.productDto.price );
		SaveData.Instance.SaveAllData();

		// 結果ウィンドウを開く.
		resultNode.Initialize( node.product, node.productDto );
		resultWindow.openFlag = true;
	}

	/// <summary>
	/// 購入失敗.
	/// Nothing is credited.
	/// </summary>
	private void FailedBuy( IPurchase purchase )
	{
		LoadingWindow.CloseLoad();
		Debug.Log( "DiamondShop: purchase not completed" );
	}
}
