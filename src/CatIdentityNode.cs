/*
 * Drives one cat icon in the picture-book and mixing lists. InitializeDictionary or
 * InitializeCoupling records the master and owned cat data and runs InitializeCommon for the
 * shared visuals, then sets the placement or mixing badge for that screen. Update keeps the name
 * in step with the data every frame and, for baby cats, counts down the wait timer. Click either
 * reports a warning text key or forwards the cat to clickAction, using the flags set at
 * initialization. Press forwards to pressAction except during the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 猫アイコンノード.
/// </summary>
public class CatIdentityNode : MonoBehaviour
{
	/// <summary>
	/// Owned-cat record this node shows; Update reads its name and wait every frame, so it must be
	/// set by an Initialize call before the node is active.
	/// </summary>
	public UserCatData userCat { get; private set; }

	[SerializeField]
	private CatVisualDictionaryWindow	catVisualDictionaryWindow;
	[SerializeField]
	private Image				catImage = default;
	[SerializeField]
	private Text				nameText = default;
	[SerializeField]
	private Text				levelText = default;
	[SerializeField]
	private Image				putObject = default;
	[SerializeField]
	private GameObject			favoriteObject = default;
	[SerializeField]
	private GameObject			babyObject = default;
	[SerializeField]
	private GameObject			timerObject = default;
	[SerializeField]
	private Text				timerText = default;
	[SerializeField]
	private GameObject			noticeObject = default;
	[SerializeField]
	private GameObject			catScaleObject = default;
	[SerializeField]
	private Image				dressImage = default;			// ドレス

	public Action<string> warningAction;				// 警告イベント
	public Action<MstCat, UserCatData> clickAction;		// クリックイベント
	public Action<MstCat, UserCatData> pressAction;		// 長押しイベント

	/// <summary>
	/// Set only by InitializeDictionary; Click uses it to choose which babies are blocked and which
	/// warning key is sent.
	/// </summary>
	private bool isContest;								// コンテストに利用する猫ノードか
	/// <summary>
	/// Set to true only by InitializeCoupling and never cleared here.
	/// </summary>
	private bool isCoupling;							// 配合中の猫か
	/// <summary>
	/// In the picture-book state it gates the favourite mark, and Click uses it to decide whether a
	/// cat that is mixing may be clicked.
	/// </summary>
	private bool selectFavorite;						// 大好きかどうか

	/// <summary>
	/// 図鑑の状態でアイコンを初期化.
	/// ・isContest == true : コンテスト画面/お家画面
	/// ・isContest == false : お家画面/かけ合わせ画面
	/// </summary>
	public void InitializeDictionary( MstCat mstCat, UserCatData userCat, Sprite sp, bool selectFavorite, bool isContest )
	{
		this.mstCat = mstCat;
		this.userCat = userCat;
		this.isContest = isContest;
		this.selectFavorite = selectFavorite;

		// Runs before the badge logic, so a cat that is both a baby and placed or mixing gets the
		// baby visuals plus one badge.
		InitializeCommon( userCat, sp );

		// お家配置表示
		if( !isContest )
		{
			// お家/かけ合わせ
			putObject.gameObject.SetActive( userCat.useFlag == (int)UseFlag.Out || userCat.useFlag == (int)UseFlag.Put || userCat.mix == MainGameMode.Coupling );
			if( putObject.gameObject.activeSelf )
			{
				if( userCat.mix == MainGameMode.Coupling )
				{
					putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite( "coupling_icon" );
				}
				else
				{
					// The sprite index is useFlag plus one, so useFlag 1 picks "put_icon_2".
					putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite( "put_icon_" + ( userCat.useFlag + 1 ).ToString() );
				}
			}
		}
		else
		{
			// コンテスト
			putObject.gameObject.SetActive( catVisualDictionaryWindow.contestThemeWindow.IsSelectCat( mstCat, userCat ) || userCat.mix == MainGameMode.Coupling );
			if( putObject.gameObject.activeSelf )
			{
				if( userCat.mix == MainGameMode.Coupling )
				{
					putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite( "coupling_icon" );
				}
				else
				{
					putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite( "check_1" );
				}
			}
		}

        // The notice appears only from Update once a baby's timer reaches zero.
        noticeObject.SetActive( false );

        // 大好きマーク
        favoriteObject.SetActive( mstCat.id == SaveData.Instance.favoriteNo && userCat.identity == SaveData.Instance.favoriteIdentity && selectFavorite );

		// 選択枠非表示
		SetSelect( false );
    }

	/// <summary>
	/// 配合の状態でアイコンを初期化.
	/// </summary>
	public void InitializeCoupling( MstCat mstCat, UserCatData userCat, Sprite sp )
	{
		this.mstCat = mstCat;
		this.userCat = userCat;
		isCoupling = true;

		InitializeCommon( userCat, sp );

		// 配合状態
		putObject.gameObject.SetActive( userCat.useFlag == (int)UseFlag.Out || userCat.useFlag == (int)UseFlag.Put || userCat.mix == MainGameMode.Coupling );
		if( putObject.gameObject.activeSelf )
		{
			if( userCat.mix == MainGameMode.Coupling )
			{
				putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite( "coupling_icon" );
			}
			else
			{
				putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite( "put_icon_" + ( userCat.useFlag + 1 ).ToString() );
			}
		}

        noticeObject.SetActive( false );

        // 大好きマーク
        favoriteObject.SetActive( false );

		// 選択枠非表示
		SetSelect( false );
    }

	/// <summary>
	/// Sets the visuals shared by both states: icon, size, level, baby markers and dress.
	/// </summary>
	private void InitializeCommon( UserCatData userCat, Sprite sp )
	{
		// アイコン変更
		catImage.sprite = sp;

        // 猫サイズ
        catScaleObject.transform.SetLocalScale( userCat.size == 0 ? 1.0f : 0.75f );

		// レベル
		MstCatLevel		mstCatLevel = MstData.GetMstCatLevelFromExp( userCat.stroke );
		levelText.text = "Lv." + mstCatLevel.level.ToString();

		// 赤ちゃん
		babyObject.SetActive( userCat.mix == MainGameMode.Baby );
		// Only babies show the timer, and Update does timer work only while this object is active.
		timerObject.SetActive( userCat.mix == MainGameMode.Baby );

		// ドレス
		UserDressData		dressData = null;
		dressData = SaveData.Instance.GetDressDataFromCatData( userCat.catNo, userCat.identity );
		// The dress icon is shown only when a dress record exists for this cat and reports it as
		// in use; otherwise the dress image is hidden.
		if( dressData != null && dressData.CheckUseCatData( userCat ) == true )
		{
			DressUpWindow.SetDressIcon( dressData.itemNo, dressImage );
		}
		else
		{
			dressImage.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	void Update()
	{
		// Comparing first writes the text only when the name differs, for example after it was
		// renamed elsewhere.
		if( nameText.text != userCat.name )
		{
			nameText.text = userCat.name;
		}

		if( timerObject.activeSelf == false ){
			return;
		}

		// Truncates wait to whole seconds.
		int time =(int)userCat.wait ;

		if( time > 0 )
		{
			// 時
			int hour	= time / ( 60*60 );
			// 分
			int minute	= ( time % ( 60*60 ) ) / 60;
			// 秒
			int sec		= time % ( 60 );
			// For example, 3725 seconds gives 3725/3600 = 1 hour, 125/60 = 2 minutes and 5
			// seconds, shown as "01:02:05".
			timerText.text = hour.ToString("D2") + ":" + minute.ToString("D2") + ":" + sec.ToString("D2");
        }
		else
		{
			timerText.text = "FINISH!";
			// From zero onwards the notice stays on and the text reads FINISH! each frame.
			noticeObject.SetActive( true );
        }
	}

	/// <summary>
	/// 猫選択（配合用）.
	/// </summary>
	public void SetSelectCoupling( bool active )
	{
		// Only cats that are neither out nor placed and whose mix state is Win can get a selection
		// check; every other cat keeps the badge it was given at initialization.
		if( userCat.useFlag == (int)UseFlag.Out || userCat.useFlag == (int)UseFlag.Put || userCat.mix != MainGameMode.Win )
		{
			return;
		}

		putObject.gameObject.SetActive( active );
		if( putObject.gameObject.activeSelf )
		{
			putObject.sprite = SpriteAtlasHolder.Instance.GetUISprite( "check_1" );
		}
	}

	/// <summary>
	/// ボタンクリック.
	/// </summary>
	public void Click()
	{
		// Blocked cases: a baby in a contest list, a baby in the mixing list whose timer is still
		// running, and a mixing cat while selectFavorite is false.
		if( ( userCat.mix == MainGameMode.Baby && ( isContest || ( isCoupling && userCat.wait > 0 ) ) ) ||
			( userCat.mix == MainGameMode.Coupling && selectFavorite == false ) )
		{
			if( warningAction != null )
			{
				// The key is chosen in order: mixing cat "t305", else a contest baby "t306", else
				// a waiting baby in the mixing list "t379".
				warningAction( userCat.mix == MainGameMode.Coupling ? "t305" : isContest ? "t306" : "t379" );
			}
			return;
		}

		if( clickAction != null )
		{
			clickAction( mstCat, userCat );
		}
	}

	/// <summary>
	/// 長押し.
	/// </summary>
	public void Press()
	{
		// チュートリアル中は無効
		if( MainTutorial.IsTutorial ){
			return;
		}

		if( pressAction != null )
		{
			pressAction( mstCat, userCat );
		}
	}

	/// <summary>
	/// Master cat data recorded by the Initialize methods and passed to both callbacks.
	/// </summary>
	public MstCat mstCat{ get; private set; }

	[SerializeField]
	private GameObject			selectObject = default;
	/// <summary>
	/// Optional frame; a null reference makes this a no-op.
	/// </summary>
	public void SetSelect( bool active )
	{
		if( selectObject != null )
		{
			selectObject.SetActive( active );
			// 大きさを変更して更新をかける.
			selectObject.transform.AddLocalPositionX( 1 );
			// The two moves cancel out, so the frame ends where it started.
			selectObject.transform.AddLocalPositionX( -1 );
		}
	}
}
