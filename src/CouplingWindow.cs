/*
 * Drives the cat pairing screen: the player picks two owned cats, starts a timed pairing, may pay
 * diamonds to skip the wait, and then receives a baby cat that is named and placed. Update polls
 * the save data every frame and derives Type (None, Run, Complete) from the wait of the cats whose
 * mix is Coupling. Clicks on species and on single cats fill selectCatList, and ClickStartConfirm
 * writes that selection into those cats' saved data. After ClickComplete, CloseComplete leads
 * either to the sale window or to SetName, CheckPlacement and Placement, which hands the baby to
 * the placementFunc delegate set by the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class CouplingWindow : MonoBehaviour {

	//---------------------
	// メンバ
	//---------------------

	public enum Type { None, Run, Complete }

	/// <summary>
	/// Chance in percent of a rare baby: ClickComplete draws Random.Range(0, 100), an int from 0 to
	/// 99, so only the values 0 to 4 (5 of 100) try the mutation cat.
	/// </summary>
	private const int RareProbability = 5;

	/// <summary>
	/// True only in the scene named "House"; it decides which use flag (Placement or Studio) counts
	/// as the current scene and which capacity applies.
	/// </summary>
	private bool isHouse = false;

	[Header("エラー")]
	[SerializeField]
	private Window errorWindow = null;

	[SerializeField]
	private Window mainWindow = null;

	[SerializeField]
	private Image[] couplingCatImages = null;
	[SerializeField]
	private Text[] couplingNameTexts = null;
	[SerializeField]
	private Text[] couplingLevelTexts = null;
	[SerializeField]
	private GameObject couplingTimeObject = null;
	[SerializeField]
	private Text couplingTimeText = null;
	[SerializeField]
	private GameObject startButtonObject = null;
	[SerializeField]
	private GameObject skipButtonObject = null;
	[SerializeField]
	private GameObject completeButtonObject = null;

	[SerializeField]
	private CatTypeNode typeNodeBase = null;
	/// <summary>
	/// Recomputed every frame by Update, and also set directly by ClickStartConfirm and
	/// ClickComplete so that the Open call right after them already sees the new state.
	/// </summary>
	private Type type = Type.None;

	[Header("種類")]
	[SerializeField]
	private Window typeListWindow = null;
	[SerializeField]
	private Text typeListText = null;
	[SerializeField]
	private CatIdentityNode catIdentityNodeBase = null;

	[SerializeField]
	private CatSizeWindow catSizeWindow = null;

	[SerializeField]
	private Window changeConfirmWindow = null;
	[SerializeField]
	private Image changeConfirmImage = null;
	/// <summary>
	/// Cat held by the change confirmation window until ClickChamgeConfirm acts on it.
	/// </summary>
	private SelectCat changeCat = null;

	[Header("詳細")]
	[SerializeField]
	private CatStatusWindow statusWindow = null;

	[SerializeField]
	private Window confirmWindow = null;
	[SerializeField]
	private Image[] confirmCatImages = null;
	[SerializeField]
	private Text confirmTimeText = null;

	[SerializeField]
	private Window skipWindow = null;
	[SerializeField]
	private Text skipNeedDiamondText = null;
	[SerializeField]
	private LackWindow lackWindow = null;

	[SerializeField]
	private Window completeWindow = null;
	[SerializeField]
	private Image[] completeCatImages = null;
	[SerializeField]
	private Image completeBabyImage = null;
	/// <summary>
	/// Baby created by ClickComplete; CloseComplete and SetName read its catNo, so it must be set
	/// before either of them runs.
	/// </summary>
	private UserCatData babyData = null;

	[SerializeField]
	private CatSaleWindow saleWindow = null;
	[SerializeField]
	private CatNameInputWindow nameInputWindow = null;
	[SerializeField]
	private CatPutAwayWindow catPutAwayWindow = null;

	/// <summary>
	/// Assigned by the scene; it is called with a cat and returns true when the placement change
	/// was applied.
	/// </summary>
	public Func<MstCat, UserCatData, bool> placementFunc = null;

	[Header("インフォメーション")]
	[SerializeField]
	private Window informationWindow = null;
	[SerializeField]
	private Text informationText = null;

	[Header("低確率誕生ねこ")]
	[SerializeField]
	private Window mutationWindow = null;
	[SerializeField]
	private Image mutationImage = null;

	/// <summary>
	/// Pairs a master cat with one owned cat; Compare treats two selections as equal when master
	/// id, catNo and identity all match.
	/// </summary>
	public class SelectCat{
		public MstCat mstCat = null;
		public UserCatData userCat = null;

		public SelectCat( MstCat mstCat, UserCatData userCat ){ this.mstCat = mstCat; this.userCat = userCat; }
		public bool Compare( SelectCat selectCat ){
			return ( this.mstCat.id == selectCat.mstCat.id && this.userCat.catNo == selectCat.userCat.catNo && this.userCat.identity == selectCat.userCat.identity );
		}
		public bool Compare( MstCat mstCat, UserCatData userCat ){
			return ( this.mstCat.id == mstCat.id && this.userCat.catNo == userCat.catNo && this.userCat.identity == userCat.identity );
		}
	}
	/// <summary>
	/// Holds at most two cats, kept sorted by catNo, then typeSort, then identity; Open clears it
	/// every time.
	/// </summary>
	public List<SelectCat> selectCatList = new List<SelectCat>();

	/// <summary>
	/// Node pools reused across opens; nodes beyond the number needed are hidden rather than
	/// destroyed.
	/// </summary>
	private List<CatTypeNode> typeNodeList = new List<CatTypeNode>();
	private List<CatIdentityNode> catIdentityNodeList = new List<CatIdentityNode>();

	private void Start(){
		this.isHouse = SceneManager.GetActiveScene().name == "House";
	}

	private void Update() {
		// An empty list means no pairing is running, so the timer, skip and complete buttons are
		// hidden and the notice depends only on IsNewMutation.
		List<UserCatData> coupleList = SaveData.Instance.GetMixUserCatData( MainGameMode.Coupling );
		if( coupleList.Count == 0 ){
			this.type = Type.None;
			this.skipButtonObject.SetActive( false );
			this.completeButtonObject.SetActive( false );
			this.couplingTimeObject.SetActive( false );
			UINotice.SetNotice( UINoticeType.FinishCoupling, IsNewMutation );
			return;
		}

		// Only the first cat's wait decides the state; ClickStartConfirm and ClickSkipConfirm give
		// both cats the same wait.
		this.type = coupleList[0].wait > 0 ? Type.Run : Type.Complete;
		this.startButtonObject.SetActive( false );
		this.skipButtonObject.SetActive( this.type == Type.Run );
		this.couplingTimeObject.SetActive( this.type == Type.Run );
		if( this.couplingTimeObject.activeSelf ){
			int sec = (int)coupleList[0].wait;
			// Formats seconds as HH:MM:SS; a wait of 3725 gives 3725/3600 = 1, 3725%3600/60 = 2
			// and 3725%60 = 5, shown as 01:02:05.
			this.couplingTimeText.text = ( sec / ( 60 * 60 ) ).ToString( "D2" ) + ":" + ( sec % ( 60 * 60 ) / 60 ).ToString( "D2" ) + ":" + ( sec % 60 ).ToString( "D2" );
		}
		this.completeButtonObject.SetActive( this.type == Type.Complete );
		// The notice stays on while a finished pairing or an unseen mutation cat is waiting.
		UINotice.SetNotice( UINoticeType.FinishCoupling, this.type == Type.Complete || IsNewMutation );
	}

	//------------------------
	// 開く
	//------------------------

	public void Open(){
		// Both tutorials must be finished; otherwise only the error window opens and nothing is
		// rebuilt.
		if( !ContestTutorial.IsEnd || !StudioTutorial.IsEnd ){
			this.errorWindow.openFlag = true;
			return;
		}

		// The selection is cleared before UpdateCatImages so the slots start empty when no pairing
		// is running.
		this.selectCatList.Clear();
		UpdateCatImages();
		CreateTypeNode();
		CheckOpenMutation();
		this.mainWindow.openFlag = true;
	}

	/// <summary>
	/// Lists one node per species of which the player owns at least one cat, in MstData.CatList
	/// order.
	/// </summary>
	private void CreateTypeNode(){
		List<MstCat> mstCatList = MstData.CatList;
		int num = 0;
		// The template is active while it is cloned so the copies start active, and it is hidden
		// again at the end so it never shows in the list.
		this.typeNodeBase.gameObject.SetActive( true );
		for( int i=0; i<mstCatList.Count; i++ ){
			MstCat mstCat = mstCatList[i];
			if( SaveData.Instance.GetCatPossesionNum( mstCat.id ) == 0 )	continue;

			// A node is cloned only when the pool is too short; existing nodes are initialized
			// again with the next owned species.
			if( this.typeNodeList.Count <= num ){
				CatTypeNode typeNode = Instantiate( this.typeNodeBase );
				typeNode.transform.SetParent( this.typeNodeBase.transform.parent, false );
				typeNode.clickAction = ClickTypeIcon;
				this.typeNodeList.Add( typeNode );
			}
			this.typeNodeList[num].InitializeCoupling( mstCat );
			this.typeNodeList[num].gameObject.SetActive( true );
			num++;
		}
		// Nodes left over from an earlier, longer list are hidden.
		for( int i=num; i<this.typeNodeList.Count; i++ ){
			this.typeNodeList[i].gameObject.SetActive( false );
		}
		this.typeNodeBase.gameObject.SetActive( false );
	}

	private void UpdateCatImages(){
		// With no pairing the slots show selectCatList, and cats whose size is not 0 are drawn at
		// 0.75 scale; Start is enabled only once two cats are picked.
		if( this.type == Type.None ){
			for( int i=0; i<this.couplingCatImages.Length; i++ ){
				if( this.selectCatList.Count > i ){
					this.couplingCatImages[i].gameObject.SetActive( true );
					this.couplingCatImages[i].sprite = SpriteAtlasHolder.Instance.GetCatIcon( this.selectCatList[i].mstCat.id );
					this.couplingCatImages[i].transform.SetLocalScale( this.selectCatList[i].userCat.size == 0 ? 1 : 0.75f );
					this.couplingNameTexts[i].text	= this.selectCatList[i].userCat.name;
					this.couplingLevelTexts[i].text	= "Lv." + MstData.GetMstCatLevelNum( this.selectCatList[i].userCat.stroke );
				}else{
					this.couplingCatImages[i].gameObject.SetActive( false );
					this.couplingNameTexts[i].text = string.Empty;
					this.couplingLevelTexts[i].text	= string.Empty;
				}
			}
			this.startButtonObject.SetActive( this.selectCatList.Count >= 2 );
		}else{
			// While a pairing runs or is finished, the slots show the saved pairing cats instead
			// of the selection.
			List<UserCatData> coupleList = SaveData.Instance.GetMixUserCatData( MainGameMode.Coupling );
			for( int i=0; i<this.couplingCatImages.Length; i++ ){
				this.couplingCatImages[i].gameObject.SetActive( true );
				this.couplingCatImages[i].sprite 	= SpriteAtlasHolder.Instance.GetCatIcon( coupleList[i].catNo );
				this.couplingNameTexts[i].text 	= coupleList[i].name;
				this.couplingLevelTexts[i].text	= "Lv." + MstData.GetMstCatLevelNum( coupleList[i].stroke );
			}
		}
	}

	//-----------------------
	// クリック
	//-----------------------

	public void ClickTypeIcon( MstCat mstCat ){
		// Species can be browsed for selection only while no pairing runs.
		if( this.type != Type.None )	return;

		this.typeListText.text = mstCat.GetName().Replace( "\n", string.Empty );
		Sprite sprite = SpriteAtlasHolder.Instance.GetCatIcon( mstCat.id );
		List<UserCatData> userCatDataList = SaveData.Instance.GetUserCatDataList( mstCat.id );
		this.catIdentityNodeBase.gameObject.SetActive( true );
		for( int i=0; i<userCatDataList.Count; i++ ){
			// Same pooling as in CreateTypeNode, with one node per owned cat of this species.
			if( this.catIdentityNodeList.Count <= i ){
				CatIdentityNode catIdentityNode = Instantiate( this.catIdentityNodeBase );
				catIdentityNode.transform.SetParent( this.catIdentityNodeBase.transform.parent, false );
				catIdentityNode.clickAction = ClickIdentityNode;
				catIdentityNode.pressAction = PressIdentityNode;
				catIdentityNode.warningAction = OpenInformation;
				this.catIdentityNodeList.Add( catIdentityNode );
			}
			this.catIdentityNodeList[i].InitializeCoupling( mstCat, userCatDataList[i], sprite );
			this.catIdentityNodeList[i].gameObject.SetActive( true );
		}
		for( int i=userCatDataList.Count; i<this.catIdentityNodeList.Count; i++ ){
			this.catIdentityNodeList[i].gameObject.SetActive( false );
		}
		this.catIdentityNodeBase.gameObject.SetActive( false );

		// Marks the nodes already in selectCatList, so reopening a species shows the current
		// picks.
		UpdayeIdentityNodeCheck();

		this.typeListWindow.openFlag = true;
	}
	public void ClickIdentityNode( MstCat mstCat, UserCatData userCat ){
		// Clicks are ignored while a pairing runs.
		if( this.type != Type.None )					return;
		// A baby whose growth wait has ended opens the size window instead of being selected, and
		// the species list is rebuilt when that window finishes.
		if( userCat.mix == MainGameMode.Baby && userCat.wait <= 0 ){
			this.catSizeWindow.Open( userCat, CreateTypeNode );
			typeListWindow.openFlag = false;
			return;
		}
		// A cat in use in the house or the studio must be confirmed before it can be selected;
		// ClickChamgeConfirm then takes it out of use and clicks it again.
		if( userCat.useFlag == (int)UseFlag.Placement || userCat.useFlag == (int)UseFlag.Studio ){
			this.changeConfirmImage.sprite			= SpriteAtlasHolder.Instance.GetCatIcon( mstCat.id );
			this.changeConfirmImage.transform.SetLocalScale( userCat.size == 0 ? 1 : 0.75f );
			this.changeCat							= new SelectCat( mstCat, userCat );
			this.changeConfirmWindow.openFlag		= true;
			return;
		}

		SelectCat newSelectCat = new SelectCat( mstCat, userCat );
		// Clicking a cat that is already selected removes it, so a click toggles the selection.
		for( int i=0; i<this.selectCatList.Count; i++ ){
			if( this.selectCatList[i].Compare( newSelectCat ) ){
				this.selectCatList.RemoveAt( i );
				UpdateCatImages();
				UpdayeIdentityNodeCheck();
				return;
			}
		}

		// A third cat is refused with an information message.
		if( this.selectCatList.Count >= 2 ){
			OpenInformation( "t304" );
			return;
		}

		this.selectCatList.Add( newSelectCat );
		// Sorting makes the slot order independent of click order: if catNo 3 is picked before
		// catNo 1, catNo 1 still fills the first slot.
		this.selectCatList.Sort( (a, b) => {
			if( a.userCat.catNo < b.userCat.catNo )		return -1;
			if( a.userCat.catNo > b.userCat.catNo )		return  1;
			if( a.userCat.typeSort < b.userCat.typeSort )		return -1;
			if( a.userCat.typeSort > b.userCat.typeSort )		return  1;
			if( a.userCat.identity < b.userCat.identity )	return -1;
			if( a.userCat.identity > b.userCat.identity )	return  1;
			return 0;
		} );

		UpdateCatImages();
		UpdayeIdentityNodeCheck();
	}

	public void ClickChamgeConfirm(){
		if( this.changeCat == null )	return;
		// When the cat is in use in the current scene, placementFunc removes it (HouseManager
		// hides the visible cat and sets PutAway); a cat used in the other scene only has its flag
		// changed.
		if( ( this.isHouse  && this.changeCat.userCat.useFlag == (int)UseFlag.Placement ) ||
			( !this.isHouse && this.changeCat.userCat.useFlag == (int)UseFlag.Studio    ) ){//同じシーンに持っていく
			this.placementFunc( this.changeCat.mstCat, this.changeCat.userCat );
		} else {//片付ける処理
			this.changeCat.userCat.useFlag		= (int)UseFlag.PutAway;
		}
		CreateTypeNode();
		// The click is repeated now that the cat is out of use, so it gets selected through the
		// normal path.
		ClickIdentityNode( this.changeCat.mstCat, this.changeCat.userCat );
		this.changeConfirmWindow.openFlag		= false;
	}

	/// <summary>
	/// Sets each node's selected mark from selectCatList, matching on master id, catNo and
	/// identity.
	/// </summary>
	private void UpdayeIdentityNodeCheck(){
		for( int i=0; i<this.catIdentityNodeList.Count; i++ ){
			bool selected = false;
			for( int k=0; k<this.selectCatList.Count; k++ ){
				if( this.selectCatList[k].Compare( this.catIdentityNodeList[i].mstCat, this.catIdentityNodeList[i].userCat ) ){
					this.catIdentityNodeList[i].SetSelectCoupling( true );
					selected = true;
					break;
				}
			}
			if( !selected )	this.catIdentityNodeList[i].SetSelectCoupling( false );
		}
	}
	/// <summary>
	/// A long press shows the cat's status instead of selecting it.
	/// </summary>
	public void PressIdentityNode( MstCat mstCat, UserCatData userCat ){
		this.statusWindow.Open( mstCat, userCat );
	}

	//------------------------
	// ボタン
	//------------------------

	public void ClickStart(){
		// Fills the confirmation images from the selected cats; UpdateCatImages enables the start
		// button only when two cats are picked.
		for( int i=0; i<this.confirmCatImages.Length; i++ ){
			this.confirmCatImages[i].sprite = SpriteAtlasHolder.Instance.GetCatIcon( this.selectCatList[i].mstCat.id );
			this.confirmCatImages[i].transform.SetLocalScale( this.selectCatList[i].userCat.size == 0 ? 1 : 0.75f );
		}

		int sec = MstData.CouplingTime;
		// Same HH:MM:SS formatting as in Update, here for the full pairing time.
		this.confirmTimeText.text = ( sec / ( 60 * 60 ) ).ToString( "D2" ) + ":" + ( sec % ( 60 * 60 ) / 60 ).ToString( "D2" ) + ":" + ( sec % 60 ).ToString( "D2" );
		this.confirmWindow.openFlag = true;
	}
	public void ClickStartConfirm(){
		// Writing mix and wait into the saved cat data is what starts the pairing, and Update
		// picks it up from there.
		for( int i=0; i<this.selectCatList.Count; i++ ){
			this.selectCatList[i].userCat.mix = MainGameMode.Coupling;
			this.selectCatList[i].userCat.wait = MstData.CouplingTime;
		}
		// Type is set before Open so UpdateCatImages takes the saved-pair branch at once.
		this.type = Type.Run;
		Open();
		this.confirmWindow.openFlag = false;
	}

	public void ClickSkip(){
		List<UserCatData> coupleList = SaveData.Instance.GetMixUserCatData( MainGameMode.Coupling );
		if( coupleList.Count == 0 )		return;
		// The cost is derived from the first cat's remaining wait.
		int diamond = MstData.GetCouplingSkipDiamondNum( (int)coupleList[0].wait );
		this.skipNeedDiamondText.text	= "x" + diamond;
		this.skipWindow.openFlag		= true;
	}
	public void ClickSkipConfirm(){
		List<UserCatData> coupleList = SaveData.Instance.GetMixUserCatData( MainGameMode.Coupling );
		if( coupleList.Count == 0 ){
			this.skipWindow.openFlag = false;
			return;
		}
		int diamond = MstData.GetCouplingSkipDiamondNum( (int)coupleList[0].wait );
		// A cost of zero leaves nothing to pay, so the window just closes.
		if( diamond == 0 ){
			this.skipWindow.openFlag = false;
			return;
		}
		// When CheckCurrency returns true the method stops and nothing is changed.
		if( this.lackWindow.CheckCurrency( 0, diamond, 0, 0 ) )			return;

		// The remaining wait is kept before it is zeroed so it can be sent with the history
		// record.
		int wait = (int)coupleList[0].wait;
		for( int i=0; i<coupleList.Count; i++ ){
			// A zero wait on every pairing cat makes the next Update switch to Complete.
			coupleList[i].wait = 0;
		}
		SaveData.Instance.diamond -= diamond;
		// The balance before the purchase is passed by adding the spent amount back.
		BuyManager.SendHst( 1005, 0, 0, 1, diamond, SaveData.Instance.diamond + diamond, wait, 0, 0 );
		this.skipWindow.openFlag = false;
	}

	public void ClickComplete(){
		List<UserCatData> coupleList = SaveData.Instance.GetMixUserCatData( MainGameMode.Coupling );
		// Completion needs exactly two pairing cats.
		if( coupleList == null || coupleList.Count != 2 )	return;
		for( int i=0; i<this.completeCatImages.Length; i++ ){
			this.completeCatImages[i].gameObject.SetActive( true );
			this.completeCatImages[i].sprite = SpriteAtlasHolder.Instance.GetCatIcon( coupleList[i].catNo );
			this.completeCatImages[i].transform.SetLocalScale( coupleList[i].size == 0 ? 1 : 0.75f );
		}

		int babyID = -1;
		// This rare branch is taken 5 times in 100; if GetMutationCatId returns -1, the ordinary
		// choice below runs.
		if( UnityEngine.Random.Range( 0, 100 ) < RareProbability ){
			babyID = MstData.GetMutationCatId();//レアねこの発生
		}
		if( babyID == -1 ){
			// Random.Range(0, 2) returns 0 or 1, so each parent's species has an even chance.
			babyID = UnityEngine.Random.Range( 0, 2 ) == 1 ? coupleList[0].catNo : coupleList[1].catNo;
		}

		BuyManager.AddItem( BuyManager.Category.Cat, babyID, 1 );
		// The newly added cat becomes the baby, with a growth wait and middle size.
		this.babyData = SaveData.Instance.GetLastAddCatData( babyID );
		if( this.babyData != null ){
			this.babyData.mix = MainGameMode.Baby;
			this.babyData.wait = MstData.BabyGrowthTime;
			this.babyData.size = (int)UserCatData.Size.Middle;
		}
		this.completeBabyImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon( babyID );

		// The parents' mix changes from Coupling to Win, so they are no longer read as the running
		// pair.
		for( int i=0; i<coupleList.Count; i++ ){
			coupleList[i].mix = MainGameMode.Win;
		}
		// Type is reset before Open so the window goes back to selection mode, and the result
		// window opens on top.
		this.type = Type.None;
		Open();
		this.completeWindow.openFlag = true;
	}

	public void CloseComplete(){
		this.completeWindow.openFlag = false;
		// When this species now has more cats than CatTypeCapacityMax, the sale window opens;
		// otherwise naming follows.
		List<UserCatData> userCatDataList = SaveData.Instance.GetUserCatDataFromCatNo( this.babyData.catNo );
		if( userCatDataList.Count > MstData.CatTypeCapacityMax ){
			this.saleWindow.Open( this.babyData );
		}else{
			SetName();
		}
	}

	public void SetName(){
		// Naming goes on only while the main window is open, and babyData is fetched again so the
		// name window gets the latest entry.
		if( !this.mainWindow.openFlag )		return;
		this.babyData = SaveData.Instance.GetLastAddCatData( this.babyData.catNo );
		// Listeners are cleared first so that finishing the name input calls CheckPlacement only
		// once.
		this.nameInputWindow.finishEvent.RemoveAllListeners();
		this.nameInputWindow.finishEvent.AddListener(() => { CheckPlacement(); } );
		this.nameInputWindow.Open( this.babyData );
	}

	private void CheckPlacement(){
		// When the scene is full (placed count at or above its capacity), the put-away window
		// opens; otherwise the baby is placed directly.
		int capacity = this.isHouse ? SaveData.Instance.catCapacityHouse : SaveData.Instance.catCapacityStudio;
		int num = SaveData.Instance.GetUserCatDataFromUseFlag( this.isHouse ? UseFlag.Placement : UseFlag.Studio ).Count;
		if( capacity <= num ){
			this.catPutAwayWindow.Open();
		}else{
			Placement();
		}
	}

	public void Placement(){
		// Nothing happens without placementFunc; when it succeeds, the window is rebuilt through
		// Open.
		if( this.placementFunc != null ){
			MstCat mstCat = MstData.GetMstCat( this.babyData.catNo );
			if( this.placementFunc( mstCat, this.babyData ) ){
				Open();
			}
		}
	}

	//----------------------
	// インフォメーション
	//----------------------

	public void OpenInformation( string key ){
		// key is a Localization key, and the window shows whatever Localization.GetText returns
		// for it.
		this.informationText.text 		= Localization.GetText( key );
		this.informationWindow.openFlag = true;
	}

	//-------------------
	// 低確率のねこ
	//-------------------

	private bool IsNewMutation{ get{
		// True when a mutation cat exists (id above 0) and differs from the one last recorded in
		// newMutationId.
		int id = MstData.GetMutationCatId();
		return ( id > 0 && SaveData.Instance.newMutationId != id );
	} }

	private void CheckOpenMutation(){
		int id = MstData.GetMutationCatId();
		// The mutation window is shown once per cat, because its id is recorded and later opens
		// then return early.
		if( id <= 0 || SaveData.Instance.newMutationId == id )	return;
		this.mutationImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon( id );
		this.mutationWindow.openFlag = true;
		SaveData.Instance.newMutationId = id;
	}
}
