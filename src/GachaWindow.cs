/*
 * Runs the gacha screen. It builds the tabbed list from GachaManager master data, checks cooldown
 * and currency, and asks for confirmation (optionally after a video). It then draws items on the
 * client, sends them to the server, credits them on success, and plays the pull animation and
 * result reveal. ClickNode stores currentMstGacha, and every later step (shorter, confirm, drop
 * check, Lottery, AddItem, animation, bonus) reads it, so it must be set first. isConnect blocks
 * overlapping requests until an error callback, SuccessShorterWork or the end of the pull
 * animation clears it. Lottery fills obtainList, which AddItem and OpenResult read after the
 * server replies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.Json;
using JALNEDOR;

public class GachaWindow : MonoBehaviour
{
	/// <summary>
	/// One drawn item as sent to the server and credited locally. The convert fields stay zero
	/// unless the draw pushes the owned count over its cap; then they hold a replacement item or
	/// pad points.
	/// </summary>
	public class Obtain
	{
		public int			tbl_id;
		public int			item_category;
		public int			item_id;
		public int			item_volume;
		public int			need_ver;
		public int			rare;
		public int			convert_category;
		public int			convert_id;
		public int			convert_volume;

		public string GetString()
		{
			// Joins nine integers with underscores, with convert_volume ahead of convert_category
			// and convert_id, so reordering changes the obtain_data string Lottery sends. Example:
			// tbl_id 5, category 2, id 10, volume 1, need_ver 0, rare 3 and no conversion give
			// "5_2_10_1_0_3_0_0_0".
			return tbl_id.ToString() + "_" +
				item_category.ToString() + "_" +
				item_id.ToString() + "_" +
				item_volume.ToString() + "_" +
				need_ver.ToString() + "_" +
				rare.ToString() + "_" +
				convert_volume.ToString() + "_" +
				convert_category.ToString() + "_" +
				convert_id.ToString();
		}
	}

	/// <summary>
	/// Running owned count for one category/id pair within a single Lottery. It lets several draws
	/// of the same item in one pull add up against the cap.
	/// </summary>
	public class Possesion
	{
		public int	catgory;
		public int	id;
		public int	possesion;

		public bool CheckEqualItem( int category , int id )
		{
			// Both category and id must match, so equal ids in different categories are tracked
			// separately.
			return catgory == category && this.id == id;
		}
	}


	List<GachaManager.MstGachaDto>	mstList;
    [Header("更新")]
    [SerializeField] Window updateWindow = null;
    [Header("一覧")]
    [SerializeField] Window listWindow = null;
    [SerializeField] Text coinText = null;
    [SerializeField] Text diamondText = null;
    [SerializeField] Text furnitureTicketText = null;
    [SerializeField] Text dressTicketText = null;
    [SerializeField] Image[] tabImages = null;
	[SerializeField] GameObject[] tabObjects = null;
	[SerializeField] GameObject stepUpTab = null;
    [SerializeField] Color tabOnColor = Color.white;
    [SerializeField] Color tabOffColor = Color.white;
	[SerializeField] GachaTypeNode coinNode = null;
	[SerializeField] GachaTypeNode dressUpNode = null;
	[SerializeField] GachaTypeNode furnitureNode = null;
	[SerializeField] GachaTypeNode stepUpNode = null;
	[SerializeField] LackWindow lackWindow = null;

	[Header("時短")]
	[SerializeField] Window shorterWindow = null;
	[SerializeField] Text shorterNeedText = null;

	[Header("詳細")]
	[SerializeField] Window detailWindow = null;
	[SerializeField] Text detailNameText = null;
	[SerializeField] Text detailDesText = null;
	[SerializeField] Text detailStepUpText = null;

	[Header("確認")]
	[SerializeField] Window confirmWindow = null;
    [SerializeField] Image currencyImage = null;
	[SerializeField] Text priceText = null;
	[SerializeField] Text confirmText = null;
	[SerializeField] GameObject[] confirmImageObjects = null;

	[Header("動画確認")]
	[SerializeField] Window movieConfirmWindow = null;
    [SerializeField] Image movieCurrencyImage = null;
	[SerializeField] Text moviePriceText = null;
	
	
	[Header("選択")]
	[SerializeField] Window selectWindow = null;
	[SerializeField] GachaSelectNode selectNodebase = null;

	
	GachaManager.MstGachaDto		currentMstGacha;

	List<GachaSelectNode>	selectNodeList = new List<GachaSelectNode>();
	GachaManager.GachaData	selectGachaData;

	/// <summary>
	/// Holds the item picked in the select window; Lottery moves it into getList and clears it so a
	/// pick is used once.
	/// </summary>
	List<GachaManager.GachaData>	selectGetList =new List<GachaManager.GachaData>();
	List<GachaManager.GachaData>	getList = new List<GachaManager.GachaData>();
	List<Obtain>					obtainList = new List<Obtain>();
	List<GachaObtainNode>			obtainNodeList = new List<GachaObtainNode>();
	/// <summary>
	/// Every result node in reveal order; obtainCovertList keeps only the nodes whose isConvert is
	/// set, for the second animation phase.
	/// </summary>
	List<GachaObtainNode>			obtainAnimationList = new List<GachaObtainNode>();
	List<GachaObtainNode>			obtainCovertList = new List<GachaObtainNode>();

	/// <summary>
	/// Set while a shorter or gacha request is pending and, for a pull, until the animation
	/// coroutine finishes.
	/// </summary>
	bool			isConnect = false;
	
	[Header("アニメーション")]
	[SerializeField] Window animationWindow = null;
	[SerializeField] GameObject[] animationImageObjects = null;

	[Header("リザルト")]
	[SerializeField] Window resultWindow = null;
	[SerializeField] GachaObtainNode obtainNodeBase = null;
	[SerializeField] GameObject closeResultButton = null;
	[SerializeField] GetWindow getWindow = null;

	[Header("ヘルプ")]
	[SerializeField] HelpWindow helpWindow = null;

    static GachaWindow  instance = null;

    /// <summary>
    /// False before any instance has run Awake and whenever the list window is closed.
    /// </summary>
    public static bool IsOpen { get { return instance != null && instance.listWindow.openFlag; } }

    int currentTab = 1;
    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Balance labels are refreshed every frame so they follow changes made elsewhere, such as
        // AddItem after a pull; unassigned labels are skipped.
        if (coinText != null)
        {
            coinText.text = SaveData.Instance.coin.ToString();
        }
        if (diamondText != null)
        {
            diamondText.text = SaveData.Instance.diamond.ToString();
        }
		if( furnitureTicketText != null)
		{
			furnitureTicketText.text = SaveData.Instance.furnitureGachaTicket.ToString();
		}
		if(dressTicketText != null)
		{
			dressTicketText.text = SaveData.Instance.dressGachaTicket.ToString();
		}
    }

    public void Open()
    {
		mstList = GachaManager.MstList;//読み込んだマスターデータが新しい場合があるので再読み込み

        // A pending asset version update takes priority and returns the player through
        // LoadingWindow.OpenReturn before the master list is even checked.
        if (AssetLoadManager.CheckUpdateVersion(GachaManager.VersionList))
        {
            LoadingWindow.OpenReturn();
            return;
        }

        if( mstList == null || mstList.Count == 0 )
        {
            //マスターが読み込めていない
            LoadingWindow.OpenError();
            return;
        }
		// Help and list are reached only after both the version check and the non-empty master
		// list check pass.
		helpWindow.CheckFirstOpenDetail(HelpWindow.DispPlace.Gacha);
        OpenList();
    }

	void OpenUpdate()
	{
		updateWindow.openFlag = true;
	}

	public void ClickStore()
	{
		Application.OpenURL("market://details?id=com.obveza.catdays");
	}

    void OpenList()
    {
        // Tab colours and content objects are indexed by tab number, so both arrays must line up
        // with tabs 0, 1 and 2.
        for (int i = 0, iMax = tabImages.Length; i < iMax; i++)
        {
            tabImages[i].color = currentTab == i ? tabOnColor : tabOffColor;
        }
		for (int i = 0, iMax = tabObjects.Length; i < iMax; i++)
		{
			tabObjects[i].SetActive(currentTab == i);
		}

		mstList = GachaManager.MstList;//読み込んだマスターデータが新しい場合があるので再読み込み

		// Sorts in place by group_id, then step, then id, so the entries of one step-up group sit
		// together in ascending step order before the nodes receive them.
		mstList.Sort(( a, b)=>
		{
			if(a.group_id < b.group_id) return -1;
			if(a.group_id > b.group_id) return 1;
			if(a.step < b.step) return -1;
			if(a.step > b.step) return 1;
			if(a.id < b.id) return -1;
			if(a.id > b.id) return 1;
			return 0;
		});
		// The step-up tab is shown only when at least one type 4 entry exists.
		bool	opened = false;
		for( int i = 0 , iMax = mstList.Count ; i < iMax; ++ i )
		{
			if(mstList[i].type == 4)
			{
				opened = true;
				break;
			}
		}
		stepUpTab.SetActive(opened);

		List<int> types = new List<int>();
        // Tab 0 maps to type 1, tab 1 to types 2 and 3 together, tab 2 to type 4.
        switch (currentTab)
        {
            case 0:
				types.Add(1);
                break;
            case 1:
                types.Add(2);
                types.Add(3);
                break;
			case 2:
				types.Add(4);
			break;
        }

		for( int j = 0 , jMax = types.Count ; j < jMax ; ++j )
		{
			List<GachaManager.MstGachaDto> list = new List<GachaManager.MstGachaDto>();

			for( int i = 0 , iMax = mstList.Count ; i < iMax ; ++i )
			{
				if( types[j] != mstList[i].type ) continue;

				list.Add(mstList[i]);
			}
			
			switch( types[j])
			{
			case 1:
				// An empty tab 0 or tab 2 falls back to tab 1 through CLickTab, which re-enters
				// OpenList; tab 1 never redirects, so this recursion stops after one step and the
				// inner call opens the window.
				if( list.Count == 0 )
				{
					CLickTab(1);
					return;
				}
				coinNode.Initialize(list);
				break;
			case 2:
				dressUpNode.Initialize(list);
				break;
			case 3:
				furnitureNode.Initialize(list);
				break;
			case 4:
				if( list.Count == 0 )
				{
					CLickTab(1);
					return;
				}
				stepUpNode.Initialize(list);
				break;
			}
		}
        listWindow.openFlag = true;
    }

	List<GachaManager.MstGachaDto> GetMstGachaFromGroup( int groupId )
	{
		// Keeps mstList order, so after OpenList's sort the steps of a group come out ascending.
		List<GachaManager.MstGachaDto> list = new List<GachaManager.MstGachaDto>();

		for( int i = 0 , iMax = mstList.Count ; i < iMax ; ++i )
		{
			if( mstList[i].group_id != groupId ) continue;

			list.Add(mstList[i]);
		}
		return list;
	}

	public void ClickNode(GachaManager.MstGachaDto mstGacha)
	{
		currentMstGacha = mstGacha;
		
        // A true result from either check means another window took over, so no confirmation
        // opens. Cooldown is checked before currency.
        if (CheckOpenShorter(mstGacha)) return;
        if (lackWindow.CheckCurrency(new BuyManager.Item[] { mstGacha.GetCurrentPriceData() })) return;
        
		if( mstGacha.movie == 1 )
		{
			OpenMovieConfirm(mstGacha);
		}
		else
		{
			OpenConfirm(mstGacha);
		}
	}

	public void CLickTab( int tab )
	{
		// Re-selecting the active tab does nothing; any other tab rebuilds the whole list.
		if( currentTab == tab ) return;
			
		currentTab = tab;

		OpenList();
	}


	bool CheckOpenShorter(GachaManager.MstGachaDto mstGacha)
	{
		// While NextDatetime is still ahead of server time, the remaining whole seconds are priced
		// in diamonds; for example, 90 seconds left shows GetRouletteSkipDiamondNum(90).
		if (mstGacha.NextDatetime > JsonBase.CurrentDatetime)
		{
			shorterNeedText.text = MstData.GetRouletteSkipDiamondNum((int)(mstGacha.NextDatetime - JALNEDOR.Json.JsonBase.CurrentDatetime).TotalSeconds).ToString();

			shorterWindow.openFlag = true;
			return true;
		}
		return false;
	}

	public void ClickShorterWork()
	{
		// Recomputed at click time, not taken from the label, so the cost matches the time left
		// when the player confirms.
		int needDia = MstData.GetRouletteSkipDiamondNum((int)(currentMstGacha.NextDatetime - JALNEDOR.Json.JsonBase.CurrentDatetime).TotalSeconds);

		if (lackWindow.CheckCurrency(0, needDia, 0, 0)) return;

		if (isConnect) return;
		isConnect = true;

		LoadingWindow.OpenLoad();

		// A step-up gacha sends type 0 with its group, and any other gacha sends its own id. The
		// error callback closes the loader, shows an error and clears isConnect.
		new JsonController<GachaManager.GachaDataList>(Url.Gacha("ShorterWork"), SuccessShorterWork, () => { LoadingWindow.CloseLoad();LoadingWindow.OpenError(); isConnect = false; return; },
			"generate_id", MainManager.User.GenerateId,
			"os", 0,
			"group_id", currentMstGacha.group_id,
			"type", currentMstGacha.step > 0 ? 0 : currentMstGacha.id
		);
	}

	void SuccessShorterWork(GachaManager.GachaDataList json )
	{
		LoadingWindow.CloseLoad();
		isConnect = false;

		// Diamonds are deducted only after the server succeeds, using a fresh time difference.
		// SendHst receives the cost and the pre-deduction balance (skipDiamond plus the new
		// balance).
		int movieshorter = (int)(currentMstGacha.NextDatetime - JALNEDOR.Json.JsonBase.CurrentDatetime).TotalSeconds;
		int skipDiamond = MstData.GetRouletteSkipDiamondNum(movieshorter);
		
		if( skipDiamond > 0 )//ダイヤ消費
		{
			SaveData.Instance.diamond -= skipDiamond;
			BuyManager.SendHst(1010, currentMstGacha.id, movieshorter, 1, skipDiamond, skipDiamond + SaveData.Instance.diamond, 0, 0, 0);
		}
		// Gacha data is reloaded and the list rebuilt before the shorter window closes, so the
		// node's cooldown state is current.
		GachaManager.LoadGachaDataSuccess(json);
        OpenList();
		shorterWindow.openFlag = false;
	}

    
    public void OpenDetail(List<GachaManager.MstGachaDto> mstList)
    {
		// The first entry decides the layout, so the list must hold at least one entry.
		bool isStepGacha = mstList[0].step > 0;

		detailNameText.text = mstList[0].GetName();

		if( isStepGacha == false )
		{
			detailDesText.text = mstList[0].GetDesWindow();
			detailStepUpText.text = string.Empty;
		}
		else
		{
			string des = string.Empty;
			int maxStep = 0;
			// Step-up descriptions are joined with newlines, and the largest step found goes into
			// the step-up line; a cycle line is added only when cycle is above zero.
			for( int i = 0 , iMax = mstList.Count ; i < iMax ; ++ i )
			{
				if( i > 0 )
				{
					des += "\n";
				}
				des += mstList[i].GetDesWindow();

				if( maxStep < mstList[i].step ) maxStep = mstList[i].step;
			}

			detailDesText.text = des;
			detailStepUpText.text = Localization.GetText("t475") + maxStep.ToString() + Localization.GetText("t496");

			if( mstList[0].cycle > 0 )
			{
				detailStepUpText.text += "\n" + Localization.GetText("t500") +  mstList[0].cycle.ToString() + Localization.GetText("t476");
			}
		}
        detailWindow.openFlag = true;
    }

    void OpenConfirm(GachaManager.MstGachaDto mstGacha)
    {
        // need_ver above 23 opens the update window instead of the confirmation.
        if( mstGacha.need_ver > 23 )
        {
            OpenUpdate();
            return;
        }

		if (AssetLoadManager.CheckUpdateVersion(GachaManager.VersionList))
		{
			LoadingWindow.OpenReturn();
			return;
		}

        var item = mstGacha.GetCurrentPriceData();

        currencyImage.sprite = BuyManager.GetSprite(item.itemCategory, item.itemId, true);

        priceText.text = item.itemVolume.ToString();

		string currencyText = string.Empty;
		// The label depends on the price category: diamond, coin, or a third text for anything
		// else.
		if (item.itemCategory == BuyManager.Category.Diamond)
		{
			currencyText = Localization.GetText("t153");
		}
		else if (item.itemCategory == BuyManager.Category.Coin)
		{
			currencyText = Localization.GetText("t154");
		}
		else
		{
			currencyText = Localization.GetText("t498");
		}

		confirmText.text = Localization.GetText("t468") + currencyText + Localization.GetText("t469") + mstGacha.GetDropCount().ToString() + Localization.GetText("t470");

		// gacha_image_id is one-based: 2 shows only confirmImageObjects[1], and 0 or less hides
		// them all. It reads currentMstGacha, which ClickNode set to this same entry.
		if (currentMstGacha.gacha_image_id > 0)
		{
			for (int i = 0, iMax = confirmImageObjects.Length; i < iMax; i++)
			{
				confirmImageObjects[i].SetActive(i == currentMstGacha.gacha_image_id - 1);
			}
		}
		else
		{
			Utility.SetActive(confirmImageObjects, false);
		}

		confirmWindow.openFlag = true;
    }

	public void ClickConfirm()
	{
		CheckDropData();
	}

	void CheckDropData()
	{
		List<GachaManager.MstGachaDto.DropData> list = currentMstGacha.dropData;

		// Sorts the shared dropData list in place, largest type value first. Only list[0] is
		// tested, so a Select entry is found only when its type value is the highest present, and
		// at least one entry is needed.
		list.Sort(( a, b ) => {
			if( a.type > b.type ) return -1;
			if( a.type < b.type ) return 1;
			return 0;
		});

		if( list[0].type == GachaManager.MstGachaDto.DropData.Type.Select )
		{
			OpenSelect(list[0].tblGachaId);
			return;
		}

		Lottery();
	}


	void OpenMovieConfirm(GachaManager.MstGachaDto mstGacha)
	{
		// Video readiness is checked before the version check, so an unavailable video shows an
		// error even for entries that would need an update.
		if (!MainManager.Instance.VideoReadey())
		{
			LoadingWindow.OpenError();
			return;
		}

		if (mstGacha.need_ver > 23)
		{
			OpenUpdate();
			return;
		}

		var item = mstGacha.GetCurrentPriceData();

        movieCurrencyImage.sprite = BuyManager.GetSprite(item.itemCategory, item.itemId, true);
		moviePriceText.text = item.itemVolume.ToString();

		movieConfirmWindow.openFlag = true;
	}

	public void ClickMovieConfirm()
	{
		// The drop check runs only from the callback that ShowVideo is given.
		MainManager.Instance.ShowVideo(() =>
		{
			CheckDropData();
		});
	}

	//***********************・選択画面・*****************************

	void OpenSelect(int gachaId)
	{
		// Clearing the previous pick makes ClickDecideSelect ignore presses until a node is
		// chosen.
		selectGachaData = null;

		var list = GachaManager.GetGachaDataList(gachaId);

		// The template is enabled while cloning so copies start active, then hidden again. Nodes
		// left over from a longer earlier list are hidden, not destroyed.
		selectNodebase.gameObject.SetActive(true);

		for( int i = 0 , iMax = list.Count; i < iMax ; ++i )
		{
			if (selectNodeList.Count <= i)
			{
				GachaSelectNode node = Instantiate(selectNodebase);

				node.transform.SetParent(selectNodebase.transform.parent, false);
				selectNodeList.Add(node);
			}

			selectNodeList[i].Initialize(list[i]);
			selectNodeList[i].gameObject.SetActive(true);
		}
		
		for (int i = list.Count, iMax = selectNodeList.Count; i < iMax; ++i)
		{
			selectNodeList[i].gameObject.SetActive(false);
		}

		selectNodebase.gameObject.SetActive(false);

		selectWindow.openFlag = true;
	}

	public void ClickSelectNode(GachaManager.GachaData gachaData)
	{
		selectGachaData = gachaData;


		for (int i = 0, iMax = selectNodeList.Count; i < iMax; ++i)
		{
			// Highlighting compares GachaData by reference, so exactly the clicked node's data is
			// marked.
			selectNodeList[i].SetSelect(selectGachaData == selectNodeList[i].gachaData);
		}
	}

	public void ClickDecideSelect()
	{
		// Nothing happens until a node has been picked.
		if (selectGachaData == null) return;

		selectGetList.Clear();
		selectGetList.Add(selectGachaData);
		Lottery();
	}

	//***********************・処理・*****************************

	void Lottery()
	{
		// Blocks a second pull while a request or its animation is still running.
		if (isConnect) return;
		isConnect = true;

		//獲得抽選

		getList.Clear();

		// The picked item goes first in getList, ahead of the random draws.
		if (selectGetList.Count > 0)
		{
			getList.AddRange(selectGetList);
			selectGetList.Clear();
		}

		var drpList = currentMstGacha.dropData;
		// Each Gacha-type drop entry adds count draws from its table; one entry with count 10 plus
		// a select pick gives eleven obtains.
		for (int i = 0, iMax = drpList.Count; i < iMax; ++i)
		{
			if (drpList[i].type != GachaManager.MstGachaDto.DropData.Type.Gacha ) continue;

			for (int j = 0, jMax = drpList[i].count; j < jMax; ++j)
			{
				getList.Add(GachaManager.GetGachaData(drpList[i].tblGachaId));
			}
		}


		//獲得まとめ 
		obtainList.Clear();

		// Counts start from BuyManager's owned amount the first time an item appears in this pull
		// and then grow with each draw.
		List<Possesion> posList = new List<Possesion>();
		Possesion current = null;

		for (int i = 0, iMax = getList.Count; i < iMax; i++)
		{
			bool findFlag = false;

			for (int j = 0, jMax = posList.Count; j < jMax; j++)
			{
				if (posList[j].CheckEqualItem(getList[i].item_category, getList[i].item_id))
				{
					findFlag = true;
					current = posList[j];
					break;
				}
			}

			if (!findFlag)
			{
				current = new Possesion();
				current.catgory = getList[i].item_category;
				current.id = getList[i].item_id;
				current.possesion = BuyManager.GetPossesionNum((BuyManager.Category)current.catgory, current.id);

				posList.Add(current);
			}

			Obtain ob = new Obtain();

			// The volume is added before the cap test, so the draw that crosses the cap is the one
			// converted. With a cap of 5 and 4 owned, the first draw reaches 5 and is kept, and
			// the second reaches 6 and converts.
			current.possesion += getList[i].item_volume;
			int limitOwn = 0;
			// Only buildings use limitOwn, taking the wall/floor cap for Unique buildings and the
			// building cap otherwise; dresses and cats use their own type caps.
			if( current.catgory == (int)BuyManager.Category.Building )
			{
				MstBuilding mstBuilding = MstData.GetMstBuilding( current.id );

				if( mstBuilding.category == (int)BuildingCategory.Unique )
				{
					limitOwn = MstData.MaxPossesionWallAndFloor;//WALL
				}
				else
				{
					limitOwn = MstData.MaxPossesionBuilding;//その他
				}
			}
			//追加する分さきによっては 現在所持数が増えてもOWN上限数は減りアイテムを返却しなきゃいけない
			if ( current.catgory == (int)BuyManager.Category.Building && limitOwn < current.possesion ||
				 current.catgory == (int)BuyManager.Category.Dress && MstData.DressTypeCapacityMax < current.possesion ||
				 current.catgory == (int)BuyManager.Category.Cat && MstData.CatTypeCapacityMax < current.possesion )
			{
                // A piece-based replacement item is preferred; without one, pad points by rarity
                // are used, and the category is set only when points are above zero. If both give
                // nothing, convert_volume stays 0 and AddItem credits the original item.
                var convertItem = currentMstGacha.ConvertToItem(getList[i].piece_id);
				if (convertItem != null)
				{
					ob.convert_category = (int)convertItem.itemCategory;
					ob.convert_id = convertItem.itemId;
					ob.convert_volume = convertItem.itemVolume;
				}
				else
				{
					ob.convert_volume = currentMstGacha.ConvertToPadPoint(getList[i].rare);
					
					if (ob.convert_volume > 0)
					{
						ob.convert_category = (int)BuyManager.Category.PadPoint;
					}
				}
			}

			ob.tbl_id = getList[i].id;
			ob.item_category = getList[i].item_category;
			ob.item_id = getList[i].item_id;
			ob.item_volume = getList[i].item_volume;
			ob.need_ver = getList[i].need_ver;
			ob.rare = getList[i].rare;

			obtainList.Add(ob);
		}

		LoadingWindow.OpenLoad();

		string obtainStr = string.Empty;
		// obtain_data is the comma-joined GetString output for every obtain, in draw order.
		for (int i = 0, iMax = obtainList.Count; i < iMax; i++)
		{
			if (i > 0)
			{
				obtainStr += ",";
			}
			obtainStr += obtainList[i].GetString();
		}

		var item = currentMstGacha.GetCurrentPriceData();

		// Price, step and cycle come from the current master entry. The error callback closes the
		// loader, shows an error and clears isConnect.
		new JsonController<GachaManager.GachaDataList>(Url.Gacha("ExecuteGacha"), SuccessExecuteGacha, () => { LoadingWindow.CloseLoad(); LoadingWindow.OpenError(); isConnect = false; return; },
			"generate_id", MainManager.User.GenerateId,
			"group_id", currentMstGacha.group_id,
			"type", currentMstGacha.step > 0 ? 0 : currentMstGacha.id,
			"step", currentMstGacha.user_step,
			"cycle", currentMstGacha.user_cycle,
			"currency", (int)item.itemCategory,
			"price", item.itemVolume,
			"obtain_data", obtainStr,
			"os", 0
		);
	}


	void SuccessExecuteGacha(GachaManager.GachaDataList json)
	{
		// All three confirmation and select windows close, since a pull can start from any of
		// them.
		confirmWindow.openFlag = false;
		movieConfirmWindow.openFlag = false;
		selectWindow.openFlag = false;

		LoadingWindow.CloseLoad();

		// Items are credited before the gacha data reload, so AddItem reads the price from the
		// same entry Lottery sent.
		AddItem();

		GachaManager.LoadGachaDataSuccess(json);

		OpenAnimation();
	}

	void AddItem()
	{
        var item = currentMstGacha.GetCurrentPriceData();

		// The price is removed by adding its negative volume.
		BuyManager.AddItem(item.itemCategory, item.itemId, -item.itemVolume);

		for (int i = 0, iMax = obtainList.Count; i < iMax; i++)
		{
			// Converted draws credit the replacement, unconverted draws (convert_volume 0) credit
			// the original, and negative volumes credit nothing.
			if (obtainList[i].convert_volume > 0)
			{
				BuyManager.AddItem((BuyManager.Category)obtainList[i].convert_category, obtainList[i].convert_id, obtainList[i].convert_volume);
			}
			else if (obtainList[i].convert_volume == 0)
			{
				BuyManager.AddItem((BuyManager.Category)obtainList[i].item_category, obtainList[i].item_id, obtainList[i].item_volume);
			}
		}

        // The fourth SendHst argument is 1 for diamond prices and 4 for any other currency.
        BuyManager.SendHst(1009, currentMstGacha.id, currentMstGacha.group_id, item.itemCategory == BuyManager.Category.Diamond ? 1 : 4, item.itemVolume, 0, 0, 0, 0);
    }


	void OpenAnimation()
	{
		animationWindow.openFlag = true;

		// Same one-based image choice as the confirmation window.
		if(currentMstGacha.gacha_image_id > 0)
		{
			for (int i = 0, iMax = animationImageObjects.Length; i < iMax; i++)
			{
				animationImageObjects[i].SetActive(i == currentMstGacha.gacha_image_id - 1);
			}
		}
		else
		{
			Utility.SetActive(animationImageObjects, false);
		}

		StartCoroutine(UpdateAnimationWindow());
	}

	IEnumerator UpdateAnimationWindow()
	{
		// After a fixed 3.75 seconds the result opens and the list is rebuilt, and only then is
		// isConnect cleared, so no pull can start during the animation.
		yield return new WaitForSeconds(3.75f);

		animationWindow.openFlag = false;
		OpenResult();
		OpenList();
		isConnect = false;
	}

	void OpenResult()
	{
		// The close button stays hidden until the reveal coroutines finish.
		closeResultButton.SetActive(false);

		obtainAnimationList.Clear();
		obtainCovertList.Clear();
				
		// Same pooling as the select nodes: the template is active while cloning, and extra nodes
		// are hidden.
		obtainNodeBase.gameObject.SetActive(true);

		
		for (int i = 0, iMax = obtainList.Count; i < iMax; i++)
		{
			if (obtainNodeList.Count <= i)
			{
				GachaObtainNode node = Instantiate(obtainNodeBase);

				node.transform.SetParent(obtainNodeBase.transform.parent, false);
				obtainNodeList.Add(node);
			}

			obtainNodeList[i].Initialize(obtainList[i]);
			obtainNodeList[i].gameObject.SetActive(true);

			obtainAnimationList.Add(obtainNodeList[i]);

			if (obtainNodeList[i].isConvert)
			{
				obtainCovertList.Add(obtainNodeList[i]);
			}
		}

		for (int i = obtainList.Count, iMax = obtainNodeList.Count; i < iMax; i++)
		{
			obtainNodeList[i].gameObject.SetActive(false);
		}

		obtainNodeBase.gameObject.SetActive(false);

		// Old listeners are removed first so repeated pulls do not stack reveal coroutines on the
		// same event.
		resultWindow.openCompleteEvent.RemoveAllListeners();
		resultWindow.openCompleteEvent.AddListener(() =>
		{
			OpenResultComplete();
		});

		resultWindow.openFlag = true;
	}


	void OpenResultComplete()
    {
        StartCoroutine( UpdateOpenObtain() );
    }

    IEnumerator UpdateOpenObtain()
    {
        // Nodes open 0.25 seconds apart, then a 1.5 second pause, then the conversion phase; ten
        // items with conversions take about 2.5 + 1.5 + 1.5 seconds before the close button shows.
        for (int i = 0, iMax = obtainAnimationList.Count; i < iMax; i++)
        {
            obtainAnimationList[i].StartOpenAnim();
            yield return new WaitForSeconds(0.25f);
        }
        yield return new WaitForSeconds(1.5f);

        yield return StartCoroutine(UpdateConvertObtain());

        closeResultButton.SetActive(true);
    }

    IEnumerator UpdateConvertObtain()
    {
        // With no converted items this phase adds no delay; otherwise all conversion animations
        // start together and share one 1.5 second wait.
        if (obtainCovertList.Count == 0) yield break;

		for (int i = 0 , iMax = obtainCovertList.Count ; i < iMax ; ++i)
        {
            obtainCovertList[i].StartConvertAnim();
        }
        yield return new WaitForSeconds(1.5f);
    }

	public void CheckOpenBonus()
	{
		// Nothing happens when the current gacha has no bonus; otherwise each bonus item is
		// credited and then all are shown together in the get window.
		if( currentMstGacha.bonusData == null || currentMstGacha.bonusData.Count == 0 ) return;

		for( int i = 0 , iMax = currentMstGacha.bonusData.Count ; i < iMax ; ++ i )
		{
			BuyManager.AddItem(currentMstGacha.bonusData[i]);
		}
		getWindow.Open(currentMstGacha.bonusData.ToArray());
	}

	public void OpenHelp()
	{
		helpWindow.OpenDetail(HelpWindow.DispPlace.Gacha);
	}
}
