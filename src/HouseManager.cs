/*
 * Sets up the house scene, either the player's own house or a friend's house being visited, as
 * chosen by FriendWindow.IsVisit. Start builds the furniture, fills a pool of CatManager objects
 * from placed cat data, and hands CatPlacementFunc to four windows so they share one way of
 * showing or removing a cat. In the own house it also links and starts the chain of auto-opened
 * reward and news windows. Regular and visitor cats share catList and are told apart by
 * visitorFlag, and every CatManager receives that same list.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class HouseManager : MonoBehaviour {

	//---------------------
	// メンバ
	//---------------------

	[SerializeField]
	private CreateFurniture createFurniture = null;

	[SerializeField]
	private CatManager catBase = null;

	[SerializeField]
	private CatVisualDictionaryWindow catVisualDictionaryWindow = null;
	[SerializeField]
	private CouplingWindow couplingWindow = null;
	[SerializeField]
	private CatPutAwayWindow catPutAwayWindow = null;

	[SerializeField]
	private GameObject[] visitHideObjects = null;

	[SerializeField]
	private EmptyCollision emptyCollision = null;
	[SerializeField]
	private DressUpWindow dressUpWindow = null;
	[SerializeField]
	private LoginBonusWindow loginBonusWindow = null;
	[SerializeField]
	private SupportRewardWindow supportRewardWindow = null;
	[SerializeField]
	private CatSaleWindow catSaleWindow = null;
	[SerializeField]
	private EventPointRewardWindow eventPointRewardWindow = null;
	[SerializeField]
	private EventStageRewardWindow eventStageRewardWindow = null;
	[SerializeField]
	private EventRankingRewardWindow eventRankingRewardWindow = null;
	[SerializeField]
	private NewsManager newsManager = null;
	[SerializeField]
	private SaleWindow saleWindow = null;
	[SerializeField]
	private HouseHeader houseHeader = null;

	[SerializeField]
	private MainTutorial mainTutorial = null;

	/// <summary>
	/// Read from FriendWindow.IsVisit in Start; it decides whose cats are shown and which controls
	/// are hidden.
	/// </summary>
	private bool isVisit = false;
	/// <summary>
	/// Shared by reference with every CatManager through catManagerList; its inactive regular
	/// entries are the free slots for placing cats.
	/// </summary>
	private List<CatManager> catList = new List<CatManager>();

	//--------------------------------
	// 開始、更新
	//--------------------------------

	private void Start(){
		this.isVisit = FriendWindow.IsVisit;

		// The tutorial is initialized and its phase set before AutoOpenWindows runs, which reads
		// MainTutorial.IsTutorial.
		this.mainTutorial.Initialize();
		MainTutorial.SetData( MainTutorial.Phase.IntoHouse );

		if( !this.isVisit ){
			GachaManager.LoadGachaData();
          
			// Chains the auto-open windows in a fixed order: login bonus, support reward, cat
			// sale, event point, event stage, event ranking, news, sale. The links must be set before
			// AutoOpenWindows, which starts the chain.
			this.loginBonusWindow.nextWindow = this.supportRewardWindow;
			this.supportRewardWindow.nextWindow = this.catSaleWindow;
			this.catSaleWindow.nextWindow = this.eventPointRewardWindow;
			this.eventPointRewardWindow.nextWindow = this.eventStageRewardWindow;
			this.eventStageRewardWindow.nextWindow = this.eventRankingRewardWindow;
			this.eventRankingRewardWindow.nextWindow = this.newsManager;
			this.newsManager.nextWindow = this.saleWindow;
			AutoOpenWindows();
		}

		for( int i=0; i<this.visitHideObjects.Length; i++ ){
			// Objects in visitHideObjects are active only in the player's own house.
			this.visitHideObjects[i].SetActive( !this.isVisit );
		}

		this.createFurniture.Initialize( this.isVisit );
		CreateAllCat();

		// All four windows use the same CatPlacementFunc, so each of them toggles placement the
		// same way.
		this.catVisualDictionaryWindow.placementFunc = CatPlacementFunc;
		this.couplingWindow.placementFunc = CatPlacementFunc;
		this.catPutAwayWindow.placementFunc = CatPlacementFunc;
		this.catSaleWindow.placementFunc = CatPlacementFunc;
		this.emptyCollision.doubleTouchAction = DoubleTouch;
		this.dressUpWindow.equipAction = SetCatEffect;
	}

	private void Update(){
		if( Input.GetKeyDown( KeyCode.Escape ) ){
			// Escape is ignored during the tutorial, a roulette animation or an open gacha window.
			if( !MainTutorial.IsTutorial &&
				!RouletteManager.AnimationNow &&
				!GachaWindow.IsOpen ){
				if( this.isVisit ){
					// IsVisit is cleared first so the reloaded House scene starts as the player's
					// own house.
					FriendWindow.IsVisit = false;
					SceneChange.FadeInOut( "House", true );//フェードアウトしてから再度Houseシーン
				}else{
					SceneChange.FadeInOut( "Title", true );
				}
			}
		}
	}

	/// <summary>
	/// Every window is initialized before the first one opens; the rest follow through the
	/// nextWindow links set in Start.
	/// </summary>
	private void AutoOpenWindows(){
		this.loginBonusWindow.Initialize();
		this.supportRewardWindow.Initialize();
		this.catSaleWindow.Initialize();
		this.eventPointRewardWindow.Initialize();
		this.eventStageRewardWindow.Initialize();
		this.eventRankingRewardWindow.Initialize();
		this.newsManager.Initialize();
		this.saleWindow.Initialize();

		//ログインボーナスチュートリアルの最後に自動で開く
		if( !MainTutorial.IsTutorial ){
			this.loginBonusWindow.AutoOpen();
		}
	}

	public void FinishTutorial(){
		// Called when the tutorial ends, to run the auto-open that AutoOpenWindows skipped in
		// Start while IsTutorial was true.
		AutoOpenWindows();
		this.houseHeader.InitializeEvent();
	}

	//--------------------
	// 猫
	//--------------------

	private void CreateAllCat(){
		// The pool size is the visited house's cat count or the own house capacity. Only cats
		// flagged Placement with a known master cat are shown, in list order, so with capacity 5
		// and 7 placed cats only the first 5 appear.
		CreateCatObject( this.isVisit ? FriendWindow.houseJson.catList.Count : SaveData.Instance.catCapacityHouse );
		int catObjectIndex = 0;

		List<UserCatData> userCatList = null;
		if( !this.isVisit )			userCatList = SaveData.Instance.UserCat.data;
		else						userCatList = FriendWindow.houseJson.catList;

		for( int i=0; i<userCatList.Count; i++ ){
			if( userCatList[i].useFlag != (int)UseFlag.Placement || MstData.GetMstCat( userCatList[i].catNo ) == null )	continue;
			this.catList[catObjectIndex].Initialize( userCatList[i] );
			this.catList[catObjectIndex].transform.SetLocalPosition( GetRandomPos() );
			this.catList[catObjectIndex].gameObject.SetActive( true );

			catObjectIndex++;
			if( catObjectIndex >= this.catList.Count )	break;
		}
	}

	private void CreateCatObject( int num ){
		// The template is active while it is cloned and hidden afterwards; each clone stays hidden
		// until a cat is assigned to it.
		this.catBase.gameObject.SetActive( true );
		for( int i=0; i<num; i++ ){
			CatManager catManager = Instantiate( this.catBase );
			catManager.transform.SetParent( this.catBase.transform.parent, false );
			catManager.gameObject.SetActive( false );
			catManager.catManagerList = this.catList;
			this.catList.Add( catManager );
		}
		this.catBase.gameObject.SetActive( false );
	}

	private bool CatPlacementFunc( MstCat mstCat, UserCatData userCat ){
		// Toggle: a cat already shown, matched by catNo and identity with visitors excluded, is
		// hidden, set to PutAway and saved, and the method returns true.
		for( int i=0; i<this.catList.Count; i++ ){
			if( this.catList[i].gameObject.activeSelf && !this.catList[i].visitorFlag &&
				this.catList[i].userCat.catNo == userCat.catNo && this.catList[i].userCat.identity == userCat.identity ){
				this.catList[i].gameObject.SetActive( false );
				userCat.useFlag = (int)UseFlag.PutAway;
				SaveData.Instance.SaveCatData( true );
				return true;
			}
		}

		// Otherwise the regular pool is grown up to catCapacityHouse; capacity 6 with 4 regular
		// objects adds 2.
		int regularCount = 0;
		for( int i=0; i<this.catList.Count; i++ ){
			if( !this.catList[i].visitorFlag )	regularCount++;
		}
		if( regularCount < SaveData.Instance.catCapacityHouse ){
			CreateCatObject( SaveData.Instance.catCapacityHouse - regularCount );
		}
		// The first hidden regular object takes the cat; false means no free slot was left.
		for( int i=0; i<this.catList.Count; i++ ){
			if( !this.catList[i].gameObject.activeSelf && !this.catList[i].visitorFlag ){
				this.catList[i].Initialize( userCat );
				this.catList[i].transform.SetLocalPosition( GetRandomPos() );
				this.catList[i].gameObject.SetActive( true );
				userCat.useFlag = (int)UseFlag.Placement;
				SaveData.Instance.SaveCatData( true );
				return true;
			}
		}
		return false;
	}

	private void SetCatEffect( UserCatData userCat ){
		// Only cats placed in the house get an effect, and the object is found by reference to the
		// same UserCatData.
		if( userCat == null || userCat.useFlag != (int)UseFlag.Placement )	return;
		for( int i=0; i<this.catList.Count; i++ ){
			if( this.catList[i].userCat == userCat ){
				this.catList[i].SetCatEffect( userCat.effectId );
				return;
			}
		}
	}

	private void DoubleTouch( Vector3 pos ){
		List<CatManager> catManagerList = new List<CatManager>();
		for( int i=0; i<this.catList.Count; i++ ){
			// Among the visible cats that accept a double touch, one chosen at random moves toward
			// the touched point; the int Random.Range excludes its upper bound.
			if( this.catList[i].gameObject.activeSelf && this.catList[i].CheckDoubleTouchCome() ){
				catManagerList.Add( this.catList[i] );
			}
		}

		if( catManagerList.Count > 0 )	catManagerList[Random.Range( 0, catManagerList.Count )].SetTouchVelocity( pos, false );
	}

	private Vector3 GetRandomPos(){
		// Local position with x from -200 to 200 and y from -300 to 50.
		float upY = 50, downY = -300, x = 200;
		return new Vector3( Random.Range( -x, x ), Random.Range( downY, upY ) );
	}

	//--------------------
	// 外部から訪問者
	//--------------------

	public void CreateVisitorCat( List<FriendWindow.TblUserProfileDto> visitorList, int visitorNum ){
		int catNum = visitorList.Count;
		// At most visitorNum visitors are created, each as a new pool entry marked visitorFlag so
		// that placement never reuses it.
		if( catNum > visitorNum )	catNum = visitorNum;

		this.catBase.gameObject.SetActive( true );
		for( int i=0; i<catNum; i++ ){
			CatManager catManager = Instantiate( this.catBase );
			catManager.transform.SetParent( this.catBase.transform.parent, false );
			catManager.catManagerList = this.catList;
			this.catList.Add( catManager );
			catManager.visitorFlag = true;

			UserCatData userCat = new UserCatData();
			userCat.catNo = visitorList[i].cat_no;
			userCat.size = visitorList[i].cat_size;
			catManager.Initialize( userCat );
			catManager.SetCatEffect( visitorList[i].cat_dress );
			catManager.SetVisitorInfo( visitorList[i] );

			catManager.gameObject.SetActive( true );
			Vector2 pos;
			// Visitors start at x -330 or 330, outside GetRandomPos's x range, at a random height,
			// then head to a random point converted from the parent's local space to world space.
			pos.x = Random.Range( 0, 2 ) == 0 ? -330 : 330;
			pos.y = GetRandomPos().y;
			catManager.transform.SetLocalPosition( pos );
			catManager.SetTouchVelocity( this.catBase.transform.parent.TransformPoint( GetRandomPos() ), false );
		}
		this.catBase.gameObject.SetActive( false );
	}
}
