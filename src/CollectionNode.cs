/*
 * Shows one collection icon, either a shop building or a badge. Each Initialize method sets the
 * kind, the data needed later, the icon and its size, and the lock; Click uses the stored kind to
 * call the matching ClickInfo overload on the collection window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 収集物アイコンノード.
/// </summary>
public class CollectionNode : MonoBehaviour
{
	/// <summary>
	/// 種別.
	/// </summary>
	public enum Type
	{
		Building,		// お店
		Badge,			// バッジ
	}

	[SerializeField]
	private CollectionWindow	collectionWindow = default;
	[SerializeField]
	private Image				iconImage = default;
	[SerializeField]
	private Image				elementImage = default;
	[SerializeField]
	private GameObject			lockObject = default;


	/// <summary>
	/// Chooses which stored data Click uses; fields of the other kind are ignored.
	/// </summary>
	private Type								type;					// 種別
	private MstBuilding							mstBuilding;			// お店情報
	private int									badgeId;				// バッジID
	private bool								isEvent;				// イベントバッジか

	/// <summary>
	/// 建物情報に合わせて初期化.
	/// </summary>
	public void InitializeBuilding( MstBuilding mstBuilding )
	{
		type									= Type.Building;
		this.mstBuilding						= mstBuilding;

		iconImage.sprite						= SpriteAtlasHolder.Instance.GetShopIcon( mstBuilding );
		// Building icons are 90 by 90, badge icons 70 by 70.
		iconImage.rectTransform.sizeDelta		= new Vector2( 90, 90 );

		// An element icon appears only for element values above zero.
		if( mstBuilding.element > 0 )
		{
			elementImage.gameObject.SetActive( true );
			elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon( mstBuilding.element );
		}
		else
		{
			elementImage.gameObject.SetActive( false );
		}

		// Locked until the building has been obtained in the save data.
		lockObject.SetActive( !SaveData.Instance.HaveObtainedBuilding( mstBuilding.id ) );
	}

	/// <summary>
	/// バッジ情報に合わせて初期化.
	/// </summary>
	public void InitializeBadge( int id, bool isLock, bool isEvent )
	{
		type									= Type.Badge;
		badgeId									= id;
		this.isEvent							= isEvent;

		iconImage.sprite						= SpriteAtlasHolder.Instance.GetBadgeIcon( id, isEvent );
		iconImage.rectTransform.sizeDelta		= new Vector2( 70, 70 );

		elementImage.gameObject.SetActive( false );
		// For badges the caller decides the lock state.
		lockObject.SetActive( isLock );
	}

	/// <summary>
	/// クリック.
	/// </summary>
	public void Click()
	{
		if( type == Type.Building )
		{
			collectionWindow.ClickInfo( mstBuilding );
		}
		else if( type == Type.Badge )
		{
			collectionWindow.ClickInfo( badgeId, isEvent );
		}
	}
}
