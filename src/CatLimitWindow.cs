/*
 * Opens a dialog that sells one more cat slot for either the house or the studio, priced from a
 * fixed table where each entry gives a capacity and its gem cost. Open picks the room from the
 * active scene, ToggleHouse looks up the price for the next capacity and switches between buyable
 * and maxed-out states, OpenConfirm shows the confirmation, ClickBuy checks gems and buys, and
 * OpenResult shows the old and new capacity. Tutorial phases are advanced at each step, and during
 * the tutorial a fixed zero-gem price replaces the table.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections.Generic;

/// <summary>
/// 猫の所持数を増やすウィンドウ.
/// </summary>
public class CatLimitWindow : MonoBehaviour
{
	/// <summary>
	/// 増やすときに必要な値段.
	/// </summary>
	public class LimitPrice
	{
		public int		limit;		// 猫の所持数
		public int		price;		// ジェム

		public LimitPrice( int limit, int price )
		{
			this.limit = limit;
			this.price = price;
		}
	}

	/// <summary>
	/// Entries are keyed by the capacity reached after buying; the last entry, capacity 10, is
	/// treated as the maximum.
	/// </summary>
	private static readonly List<LimitPrice> LimitPriceList = new List<LimitPrice>()
	{
		// 猫の所持数	金（ジェム）
		new LimitPrice( 2,		5 ),
		new LimitPrice( 3,		10 ),
		new LimitPrice( 4,		15 ),
		new LimitPrice( 5,		20 ),
		new LimitPrice( 6,		25 ),
		new LimitPrice( 7,		30 ),
		new LimitPrice( 8,		50 ),
		new LimitPrice( 9,		80 ),
		new LimitPrice( 10,		120),
	};

	/// <summary>
	/// 値段表を取得.
	/// </summary>
	private static LimitPrice GetLimitPrice( int limit )
	{
		// Linear search for an exact capacity match; any value outside 2 to 10 returns null, which
		// callers treat as no further purchase.
		for( int i = 0, max = LimitPriceList.Count; i < max; ++i )
		{
			if( LimitPriceList[i].limit == limit )
			{
				return LimitPriceList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// True when the chosen room's capacity is at or above the last table entry's capacity (10).
	/// </summary>
	public static bool GetLimitMax( bool isHouse )
	{
		int limit = isHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio;

		LimitPrice limitPrice = LimitPriceList[LimitPriceList.Count-1];
		return ( limit >= limitPrice.limit );
	}

	private bool isHouse;

	private void Start()
	{
		// Decides the default room in Open, so Open relies on Start having run.
		isHouse = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "House";
	}

	[SerializeField]
	private Window				selectWindow = default;
	[SerializeField]
	private Toggle				houseToggle = default;
	[SerializeField]
	private Toggle				studioToggle = default;
	[SerializeField]
	private Text				selectText = default;
	[SerializeField]
	private GameObject			selectObject = default;
	[SerializeField]
	private GameObject			selectPriceObject = default;
	[SerializeField]
	private Text[]				selectPriceTexts = default;
	[SerializeField]
	private GameObject			selectMaxObject = default;
	[SerializeField]
	private Button				selectBuyButton = default;
	private LimitPrice			limitPrice;						// 増やすために必要な金額
	private bool				isSelectHouse;					// お家部屋を選択しているか

	/// <summary>
	/// 購入前のウィンドウを開く.
	/// </summary>
	public void Open()
	{
		MainTutorial.SetData( MainTutorial.Phase.OpenLimitConfirm );

		selectWindow.openFlag = true;
		isSelectHouse = isHouse;
		houseToggle.isOn = isHouse;
		studioToggle.isOn = !isHouse;
		ToggleHouse( houseToggle.isOn );
	}

	/// <summary>
	/// 店を拡張する対象の切り替え.
	/// </summary>
	public void ToggleHouse( bool toggle )
	{
		isSelectHouse = toggle;

		if( !MainTutorial.IsTutorial ){
			// Looks up the next capacity: with house capacity 4 it reads the entry for 5, costing
			// 20 gems; at capacity 10 there is no entry for 11, so limitPrice becomes null.
			limitPrice = GetLimitPrice( ( isSelectHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio ) + 1 );
		} else {
			// チュートリアル中(料金表定義実質無視)
			limitPrice = new LimitPrice( 2, 0 );
		}

		if( limitPrice != null )
		{
			selectText.text				= isSelectHouse ? Localization.GetText("t19") : Localization.GetText("t105");
			selectPriceObject.SetActive( true );

			for( int i = 0, max = selectPriceTexts.Length; i < max; ++i )
			{
				// Every price label gets the same value.
				selectPriceTexts[i].text = limitPrice.price.ToString();
			}

			selectObject.SetActive( true );
			selectMaxObject.SetActive( false );
			selectBuyButton.interactable = true;
		}
		else
		{
			// Maxed-out state: price and selection are hidden and buying is disabled, so ClickBuy
			// cannot be reached with a null price from this button.
			selectPriceObject.SetActive( false );
			selectObject.SetActive( false );
			selectMaxObject.SetActive( true );
			selectBuyButton.interactable = false;
		}
	}

	[SerializeField]
	private Window				confirmWindow = default;
	[SerializeField]
	private LackWindow			lackWindow = default;

	/// <summary>
	/// 猫の所持数が増やせる場合、購入確認ウィンドウを開く.
	/// </summary>
	public void OpenConfirm()
	{
		MainTutorial.SetData( MainTutorial.Phase.BuyLimit );

		confirmWindow.openFlag = true;
	}

	/// <summary>
	/// 購入.
	/// </summary>
	public void ClickBuy()
	{
		// ジェムチェック
		if( lackWindow.CheckCurrency( 0, limitPrice.price, 0, 0 ) )
		{
			return;
		}

		// Captured before buying so the result can show the before and after capacity.
		int beforeNum = 0;
		if( isSelectHouse )
		{
			beforeNum = SaveData.Instance.catCapacityHouse;
		}
		else
		{
			beforeNum = SaveData.Instance.catCapacityStudio;
		}

		// 購入
		if( BuyManager.BuyItem( isSelectHouse ? BuyManager.Category.CatCapacityHouse : BuyManager.Category.CatCapacityStudio, 0, 1, BuyManager.CurrencyType.Diamond, limitPrice.price, true ) )
		{
			confirmWindow.openFlag = false;
			OpenResult( beforeNum );
		}
	}

	[SerializeField]
	private Window				resultWindow = default;
	[SerializeField]
	private Text				capacityText = default;
	[SerializeField]
	private Text				resultText = default;
	[SerializeField]
	private UnityEvent			buyCompleteEvent = default;

	/// <summary>
	/// 購入結果を表示.
	/// </summary>
	private void OpenResult( int before )
	{
		// Reads capacity after the purchase, for example "4→5".
		capacityText.text = before + "→" + ( isSelectHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio );
		resultText.text = isSelectHouse ? Localization.GetText("t134") : Localization.GetText("t135");
		resultWindow.openFlag = true;
		if( buyCompleteEvent != null )
		{
			buyCompleteEvent.Invoke();
		}

		// Recomputes the price for the next slot, or the maxed-out state, for the dialog still
		// open beneath.
		ToggleHouse( isSelectHouse );
		if( MainTutorial.IsTutorial ){
			MainTutorial.SetData( MainTutorial.Phase.CloseLimit );
			selectWindow.openFlag = false;
		}
	}

	public void CloseResult()
	{
		resultWindow.openFlag = false;
		// Closing the result always advances the tutorial phase; what that does outside the
		// tutorial is left to MainTutorial.
		MainTutorial.SetData( MainTutorial.Phase.SelectRagdoll );
	}
}
