/*
 * Shows one owned cat in a placement list: icon, name, level, a mixing or baby badge, dress,
 * favourite and new marks. Initialize sets every visual from the cat data once; the name,
 * favourite and new objects are optional and skipped when unassigned. Click forwards the cat to
 * clickAction, and SetSelect toggles the selection frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 配置猫ノード.
/// </summary>
public class CatPutAwayNode : MonoBehaviour
{
	public UserCatData userCat { get; private set; }

	[SerializeField]
	private Image				catImage = default;
	[SerializeField]
	private Text				levelText = default;
	[SerializeField]
	private Text				nameText = default;
	[SerializeField]
	private Image				mixImage = default;
    [SerializeField]
    private GameObject          selectFrame = default;
    [SerializeField]
	private GameObject			favoriteObject = default;
	[SerializeField]
	private GameObject			newObject = default;
	[SerializeField]
	private GameObject			catScaleObject = default;
	[SerializeField]
	private Image				dressImage = default;			// ドレス

	
	public Action<UserCatData>	clickAction;		// クリックイベント

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize( UserCatData userCat, bool isNew = false )
	{
		this.userCat = userCat;

		// 画像
		catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon( userCat.catNo );

		// 名前
		if( nameText != null )
		{
			nameText.text = userCat.name;
		}

		// レベル
		if( userCat.mix == MainGameMode.Baby )
		{
			// Babies show no level.
			levelText.text = string.Empty;
		}
		else
		{
			levelText.text = "Lv." + MstData.GetMstCatLevelNum( userCat.stroke );
		}

		// かけ合わせ/赤ちゃん
		mixImage.gameObject.SetActive( userCat.mix != MainGameMode.Win );
		if( mixImage.gameObject.activeSelf )
		{
			if( userCat.mix == MainGameMode.Coupling )
			{
				mixImage.sprite = SpriteAtlasHolder.Instance.GetUISprite( "coupling_icon" );
			}
			else if(userCat.mix == MainGameMode.Baby )
			{
				mixImage.sprite = SpriteAtlasHolder.Instance.GetUISprite( "baby_icon" );
			}
		}

		// 選択枠
		selectFrame.SetActive( false );

		// 猫サイズ
		catScaleObject.transform.SetLocalScale( userCat.size == 0 ? 1.0f : 0.75f );

		// ドレス
		UserDressData		dressData = null;
		dressData = SaveData.Instance.GetDressDataFromCatData( userCat.catNo, userCat.identity );
		if( dressData != null && dressData.CheckUseCatData( userCat ) == true )
		{
			DressUpWindow.SetDressIcon( dressData.itemNo, dressImage );
		}
		else
		{
			dressImage.gameObject.SetActive( false );
		}

		// 大好きマーク
		if( favoriteObject != null )
		{
			// Needs both the cat type and the individual to match the saved favourite.
			favoriteObject.SetActive( SaveData.Instance.favoriteNo == userCat.catNo && SaveData.Instance.favoriteIdentity == userCat.identity );
		}

		// NEWマーク
		if( newObject != null )
		{
			newObject.SetActive( isNew );
		}
	}

	/// <summary>
	/// ボタンクリック.
	/// </summary>
	public void Click()
	{
		if( clickAction != null )
		{
			clickAction( userCat );
		}
	}

	/// <summary>
	/// 選択枠を表示.
	/// </summary>
	public void SetSelect( bool active )
	{
		selectFrame.SetActive( active );
		// The position nudge runs only when showing the frame.
		if( active )
		{
			// 大きさを変更して更新をかける.
			selectFrame.transform.AddLocalPositionX( 1 );
			selectFrame.transform.AddLocalPositionX( -1 );
		}
	}
}
