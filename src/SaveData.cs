/*
 * Holds the player's saved state in one component whose first instance is reached through the
 * static Instance. It keeps counters and flags in fields, the building, cat and dress collections,
 * and several id lists for contest ranks, achievements, puzzle ranks, puzzle drops, badges and
 * help. Awake loads each part from its own PlayerPrefs key through InitializeAllData, and
 * InitializeTime then applies the time since the last save to the life, heart, video and cat
 * timers. Update keeps those timers running each frame. SaveAllData writes every part back, stamps
 * the save time, flushes PlayerPrefs and, for a registered user, posts a profile summary to the
 * server.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// セーブデータ管理
/// </summary>
public class SaveData : MonoBehaviour
{
	/// <summary>
	/// Each entry is a field's position in the "_" joined int save string, and SetAllIntData casts
	/// position i to this enum. The order here must therefore match the order GetAllIntDataString
	/// writes in. Adding entries just before Max keeps older, shorter strings loadable, because the
	/// missing trailing fields simply keep their defaults.
	/// </summary>
	public enum IntDataEnum
	{
		Coin,                           // コイン 所持数
		Diamond,                        // ダイヤモンド 所持数
		PadPoint,                       // ルームパッドポイント 所持数
		Life,                           // ライフ

		PuzzleStar,                     // パズルメニュー 星累計数
		FavoriteNo,                     // 最近開いたネコ
		FavoriteIdentity,               // 最近開いたネコの世代

		Japanese,						//言語(0=false 1=true)
		Heart,							//ハート
		CatCapacityHouse,				//ハウスに置いてあるネコの最大数
		CatCapacityStudio,				//スタジオに置いてあるネコの最大数

		LifeNotice,						//ライフ回復通知ON/OFF
		HeartNotice,					//ハート回復通知ON/OFF
		CouplingNotice,                 //合体完了通知

		SelectBadge,                    // 表示されているバッジ
		PolishSpring,                   //ポリッシュ（春）蓄積数
		PolishSummer,
		PolishAutumn,
		PolishWinter,

		ClearContestEasy,
		ClearContestNormal,
		ClearContestHard,
		ClearContestVeryHard,

		PuzzleCross,
		PuzzleRainbow,
		PuzzleBomb,
		PuzzleShuffle,
		PuzzleHammer,
		PuzzleColorHammer,

		AlwaysOpenNews,                 // ニュースを常に開く

		RouletteVideoTimer,				//ルーレットの動画を見てリセットまでの時間
		RouletteVideoShorter,			//ルーレットの動画で短くされた時間

		TotalLogin,						//累積ログイン数
		ItemUseTotal,					//アイテムを使った回数

		PuzzleClearTotal,				//パズルのクリア回数
		PlusContinue,					//前回の挑戦回数からの動的更新

		PuzzleGameOverTotal,			//パズルゲームオーバー回数
		AddLifeTimer,					//ライフ回復までのマイナス秒数
		AddHeartTimer,					//ハート回復までのマイナス秒数

		TotalCaptureCount,				//累積スクリーンショット数
		TotalShareCount,				//累積シェア数
		CaptureStudioCount,				//スタジオでスクリーンショットを取った数
		ShareStudioRewardCount,			//スタジオスクリーンショットのシェア報酬獲得数
		ShareAlbumRewardCount,			//アルバムのシェア報酬獲得数
		SharePuzzleRewardCount,			//パズルのシェア報酬獲得数
		ShareProfileRewardCount,		//プロフィールのシェア報酬獲得数
		ShareContestCaptureRewardCount,	//コンテストスクリーンショットのシェア報酬獲得数
		ShareContestResultRewardCount,	//コンテスト結果のシェア報酬獲得数

		ConvertPadPoint,				//１日のルームパッドポイント変換数
		ConvertDiamond,					//１日のダイヤモンド変換数

		AppRateCount,					//アプリのレビュー画面起動累積回数
		SecondAppRateFlg,				//アプリのレビュー画面起動累積回数が２回目以上か

		NewestLimitedCat,				//エサ確率変動中限定ネコのカウント

		HeartShard,						//ハートの欠片（ハートに変換するとハート１になる）

		FurnitureCapacityHouse,			//ハウスに置いてある家具の最大数
		FurnitureCapacityStudio,		//スタジオに置いてある家具の最大数

		UseFriendCount,					//１日の他人ネコ拝借数

		HeartVideoTimer,				//動画でハートをもらうクールタイム

		MainTutorial,					//メインのチュートリアル
		StudioTutorial,					//スタジオプレイのチュートリアル
		ContestTutorial,				//コンテストのチュートリアル

		FurnitureGachaTicket,			//家具ガチャチケット所持数
		DressGachaTicket,				//お洋服ガチャチケット所持数

		LastSaleId,						//最後に開催したセールID
		OpenSaleCount,					//セール開催回数

		NewItemVersion,   //新規アイテムを常に表示するかどうか

		NewMutationId,                  // 新規アイテムが出たときの、Mutationのid

		ReadEventHelp,                  // イベントのヘルプを進化前に読んでいるか（親によってイベントのヘルプが変わるため、１個目で切り替える。）

		Max
	}

	/// <summary>
	/// Each entry is a field's position in the "_" joined string save, and SetAllStringData casts
	/// position i to it. The order must match GetAllStringDataString.
	/// </summary>
	public enum StringDataEnum
	{
		Comment,							//自己紹介文章
		UserName,							//ユーザー名
		TakeoverPassword,					//引き継ぎパスワード
		TakeoverUid,						//引き継ぎユーザーID

		Max
	}

	/// <summary>
	/// These initial values are what a first launch keeps, because LoadIntData only overwrites
	/// fields that appear in a stored string. Fields missing from an older, shorter string keep
	/// them too.
	/// </summary>
	public int padPoint = 100;
	public int coin = 0;
	public int diamond = 0;
	public int life = 20;
	public int puzzleStar = 0;
	public int favoriteNo = 1;
	public int favoriteIdentity = 0;
	public bool japanese = true;
	public int heart = 10;
	public int catCapacityHouse = 1;
	public int catCapacityStudio = 1;
	public bool lifeNotice = true;
	public bool heartNotice = true;
	public bool couplingNotice = true;
	public int selectBadge = 0;
	public int polishSpring = 0;
	public int polishSummer = 0;
	public int polishAutumn = 0;
	public int polishWinter = 0;
	public int clearContestEasy = 0;
	public int clearContestNormal = 0;
	public int clearContestHard = 0;
	public int clearContestVeryHard = 0;

	public int puzzleCross = 0;      //十字消し備蓄数
	public int puzzleRainbow = 0;    //ルインボウ備蓄数
	public int puzzleBomb = 0;       //ボム備蓄数
	public int puzzleShuffle = 0;    //置き直し備蓄数
	public int puzzleHammer = 0;     //ハンマー備蓄数
	public int puzzleColorHammer = 0;//カラーハンマー備蓄数
	public bool alwaysOpenNews = true;
	public float rouletteVideoTimer = 0f;	//ルーレットの動画を見てリセットまでの時間
	public int rouletteVideoShorter = 0;	//ルーレットの動画で短くされた時間
	public int totalLogin = 0;			//累積ログイン数
	public int itemUseTotal = 0;		//アイテムを使った回数

	public int puzzleClearTotal = 0;	//パズルのクリア回数
	public int plusContinue = 0;        //パズルを続けて挑戦すると強くなる

	public int puzzleGameOverTotal = 0;	//パズルのゲームオーバー回数
	public float addLifeTimer;	//ライフを増やすまでのマイナス秒数
	public float addHeartTimer;	//ハートを増やすまでのマイナス秒数

	public int totalCaptureCount = 0;		//累積スクリーンショット数
	public int totlaShareCount = 0;			//累積シェア数
	public int captureStudioCount = 0;		//スタジオでスクリーンショットを取った数
	public int shareStudioRewardCount = 0;	//スタジオスクリーンショットのシェア報酬獲得数
	public int shareAlbumRewardCount = 0;	//アルバムのシェア報酬獲得数
	public int sharePuzzleRewardCount = 0;	//パズルのシェア報酬獲得数
	public int shareProfileRewardCount = 0;	//プロフィールのシェア報酬獲得数
	public int shareContestCaptureRewardCount = 0;	//コンテストスクリーンショットのシェア報酬獲得数
	public int shareContestResultRewardCount = 0;	//コンテスト結果のシェア報酬獲得数

	public int convertPadPoint = 0;   //１日のルームパッドポイント変換数
	public int convertDiamond = 0;    //１日のダイヤモンド変換数

	public int appRateCount = 0;        //アプリのレビュー画面起動累積回数
	public int secondAppRateFlg = 0;    //アプリのレビュー画面起動累積回数が二回目を起えたかどうか

	public int newestLimitedCat;		//エサ確率変動中限定ネコのカウント

	public int heartShard;				//ハートの欠片（ハートに変換するとハート１になる）

	public int furnitureCapacityHouse = 5;	//ハウスに置いてある家具の最大数
	public int furnitureCapacityStudio = 5;	//スタジオに置いてある家具の最大数

	public int useFriendCount;			//１日の他人ネコ拝借数

	public float heartVideoTimer = 0;	//動画でハートをもらうクールタイム

	public int mainTutorial = 0;		//メインのチュートリアル
	public int studioTutorial = 0;		//スタジオプレイのチュートリアル
	public int contestTutorial = 0;		//コンテストのチュートリアル

	public int furnitureGachaTicket;	//家具ガチャチケット所持数
	public int dressGachaTicket;		//お洋服ガチャチケット所持数

	public int lastSaleId;				//最後に開催したセールID
	public int openSaleCount;			//セール開催回数

	public int newItemVersion;

	public int newMutationId;     // 新規アイテムが出たときの、Mutationのid
	public string comment = string.Empty;    //自己紹介文章
	public string userName = string.Empty;   //ユーザー名

	public bool readEventHelp; // イベントのヘルプを進化前に読んだかどうか

	public string takeoverPassword = string.Empty;	//引き継ぎパスワード
	public string takeoverUid = string.Empty;		//引き継ぎユーザーID

	/// <summary>
	/// Set by the first Awake. Static helpers such as SetLanguage, GetCatTotalCharmLevel and
	/// GetCatTotalCharmLevelFromElement read it, so they need that Awake to have run.
	/// </summary>
	public static SaveData Instance = null;

	/// <summary>
	/// Only the first instance registers itself and loads the save. Any later instance returns
	/// early and keeps its own unloaded field values.
	/// </summary>
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			return;
		}

		// すべてのデータ（最新版）を読み出す
		InitializeAllData();
	}

	/// <summary>
	/// Advances the life, heart and video countdowns and the cat mix waits by this frame's time.
	/// </summary>
	void Update()
	{
		UpdateTimer();
		UpdateCatTime();
	}

	/// <summary>
	/// ライフ・ハートタイマー更新
	/// </summary>
	void UpdateTimer()
	{
		//ライフ
		if (life < MstData.LifeMax)
		{
			// Below the cap the countdown runs. When it reaches 0, it restarts at the full
			// LifeAddTime and one life is added, so the overshoot of that frame is dropped. For
			// example, with the timer at 0.01 and deltaTime 0.02, the timer becomes LifeAddTime
			// and life rises by 1.
			addLifeTimer -= Time.deltaTime;
			if (addLifeTimer <= 0f)
			{
				addLifeTimer = MstData.LifeAddTime;
				life++;
			}
		}
		else
		{
			// At the cap the timer is held full, so after life next drops the first life takes a
			// whole LifeAddTime to come back.
			addLifeTimer = MstData.LifeAddTime;
		}

		//ハート
		if (heart < MstData.HeartMax)
		{
			// Same scheme as life, using HeartMax and HeartAddTime.
			addHeartTimer -= Time.deltaTime;
			if (addHeartTimer <= 0f)
			{
				addHeartTimer = MstData.HeartAddTime;
				heart++;
			}
		}
		else
		{
			addHeartTimer = MstData.HeartAddTime;
		}

		//動画でリセット
		if (rouletteVideoTimer > 0f)
		{
			// Runs only while positive and is clamped at 0. A value of 0 therefore means no
			// cooldown is left, and the timer stays idle until something sets it again.
			rouletteVideoTimer -= Time.deltaTime;
			if (rouletteVideoTimer < 0f)
			{
				rouletteVideoTimer = 0;
			}
		}

		//動画でハート
		if (heartVideoTimer > 0f)
		{
			// Same countdown as the roulette timer: it stops at 0 and stays there.
			heartVideoTimer -= Time.deltaTime;
			if (heartVideoTimer < 0f)
			{
				heartVideoTimer = 0;
			}
		}
	}


	/// <summary>
	/// These keys belong to values that properties read and write straight to PlayerPrefs, outside
	/// the SaveAllData set.
	/// </summary>
	private const string PublicIdKey = "SaveData.PublicIdKey";
	private const string FriendIdKey = "SaveData.FriendIdKey";
	private const string LogOutTimeKey = "SaveData.LogOutTimeKey";

	public static string PublicId
	{
		get
		{
			// Returns an empty string until a value has been set. The setter only stages the
			// value; it reaches disk at the next PlayerPrefs.Save, such as the one in SaveAllData.
			return PlayerPrefs.GetString(PublicIdKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(PublicIdKey, value);
		}
	}

	public static string FriendId
	{
		get
		{
			// Behaves like PublicId, under its own key.
			return PlayerPrefs.GetString(FriendIdKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(FriendIdKey, value);
		}
	}
	
	/// <summary>
	/// 端末のファイルサーバーのアドレス
	/// </summary>
	public static string FileServer
	{
		get
		{
			return "https://file1.gamefiles.example/CatDays/";
		}
	}
	
	/// <summary>
	/// 端末のアセットバンドルアドレス
	/// </summary>
	public static string AssetBundle
	{
		get
		{
			// Built from FileServer, so changing that string moves this path too.
			return FileServer + "AssetBundles/Android/";
		}
	}

	/// <summary>
	/// 文字列をリストに入れて返します
	/// </summary>
	/// <param name="str"></param>
	/// <param name="separator"></param>
	/// <returns></returns>
	public static List<int> ConvertToIntList(string str, char separator = ',')
	{
		// Returns a new list each call; null or empty input gives an empty list. Pieces that
		// int.TryParse rejects are dropped without error, and surrounding spaces are accepted. For
		// example, "1,,x, 3" gives [1, 3].
		List<int> returnList = new List<int>();
		if (string.IsNullOrEmpty(str))
		{
			return returnList;
		}

		string[] split = str.Split(separator);
		for (int i = 0, max = split.Length; i < max; i++)
		{
			int num = 0;
			if (int.TryParse(split[i], out num))
			{
				returnList.Add(num);
			}
		}
		return returnList;
	}

	/// <summary>
	/// リストを文字列にして返します
	/// </summary>
	/// <param name="list"></param>
	/// <param name="separator"></param>
	/// <returns></returns>
	public static string ConvertToString(List<int> list, char separator = ',')
	{
		// The reverse of ConvertToIntList for the same separator: [4, 5] gives "4,5". A null or
		// empty list gives an empty string.
		string returnStr = string.Empty;
		if (list == null || list.Count == 0)
		{
			return returnStr;
		}

		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (i > 0)
			{
				returnStr += separator;
			}

			returnStr += list[i].ToString();
		}

		return returnStr;
	}

	/// <summary>
	/// 日本語、英語切り替え
	/// </summary>
	public static void SetLanguage()
	{
		// Reads the japanese flag, so it must run after LoadIntData has filled it, as
		// InitializeAllData does.
		Localization.Initialize(SaveData.Instance.japanese ? "Japanese" : "English");
	}

	/// <summary>
	/// ログアウト日時
	/// </summary>
	public System.DateTime LogoutDateTime
	{
		get
		{
			// Read back with DateTime.Parse from the string ToString wrote, both using the current
			// culture. With no stored value the default is the earliest DateTime, so the first
			// InitializeTime sees a very long absence.
			return System.DateTime.Parse(PlayerPrefs.GetString(LogOutTimeKey, new System.DateTime().ToString()));
		}
		set
		{
			// Written by SaveAllData just before its flush.
			PlayerPrefs.SetString(LogOutTimeKey, value.ToString());
		}
	}

	/// <summary>
	/// すべてのプレイヤー情報を初期化
	/// </summary>
	public void InitializeAllData()
	{
		// The order matters. LoadIntData comes first because InitializeTime reads life, heart and
		// the timers it restores. UserCat must be loaded before InitializeTime because
		// InitializeCatTime walks its list. SetLanguage needs the japanese flag from LoadIntData.
		LoadIntData();
		LoadStringData();
		UserBuilding = LoadUserBuilding();
		UserCat = LoadUserCat();
		LoadContestData();
		LoadAchieveData();
		LoadPuzzleData();
		LoadPuzzleDropData();
		LoadEventBadgeData();
		LoadHelpData();
		LoadEventHelpData();
		SetLanguage();
		InitializeTime();
		// UserDress is loaded last; nothing earlier in this method reads it. SendSaveData,
		// RelinquishCat and the dress lookups do read it, so they need this step done.
		UserDress = LoadUserDress();
	}

	/// <summary>
	/// ライフ＆ハートの回復時間を加算
	/// </summary>
	public void InitializeTime()
	{
		// 離れていた時間を取得
		System.TimeSpan dateTime = System.DateTime.Now - LogoutDateTime;
		// The time away is subtracted, then each whole LifeAddTime still owed becomes a life.
		// Example with LifeAddTime 300: a stored timer of 120 and 1000 seconds away gives -880.
		// The loop then adds 300 three times (-580, -280, 20), so life rises by 3 and 20 seconds
		// remain.
		addLifeTimer = addLifeTimer - (float)dateTime.TotalSeconds;
		while (addLifeTimer <= 0)
		{
			// Reaching the cap stops the loop with the timer possibly still at or below 0. The
			// next Update sees life at the cap and resets the timer to LifeAddTime.
			if (life >= MstData.LifeMax)
			{
				break;
			}
			addLifeTimer += MstData.LifeAddTime;
			life++;
		}

		// Same catch-up as life, using HeartAddTime and HeartMax.
		addHeartTimer = addHeartTimer - (float)dateTime.TotalSeconds;
		while (addHeartTimer <= 0)
		{
			if (heart >= MstData.HeartMax)
			{
				break;
			}
			addHeartTimer += MstData.HeartAddTime;
			heart++;
		}

		//ルーレットの動画タイマー
		if (rouletteVideoTimer > 0)
		{
			// Only a running cooldown is reduced. It is clamped at 0 so a long absence cannot
			// leave it negative.
			rouletteVideoTimer -= (float)dateTime.TotalSeconds;
			if (rouletteVideoTimer < 0)
			{
				rouletteVideoTimer = 0;
			}
		}

		//ネコに魚あげてた場合の時間経過
		InitializeCatTime((float)dateTime.TotalSeconds);

		//動画でハートのタイマー
		if (heartVideoTimer > 0)
		{
			// Same catch-up and clamp as the roulette timer.
			heartVideoTimer -= (float)dateTime.TotalSeconds;
			if (heartVideoTimer < 0)
			{
				heartVideoTimer = 0;
			}
		}
	}

	/// <summary>
	/// すべてのデータをセーブ
	/// </summary>
	public void SaveAllData()
	{
		// Each Save* call only stages its PlayerPrefs key. The collection saves pass no flush
		// flag, so everything is written to disk by the single PlayerPrefs.Save below.
		SaveIntData();
		SaveStringData();
		SaveBuildingData();
		SaveCatData();
		SaveContestData();
		SaveAchieveData();
		SavePuzzleData();
		SavePuzzleDropData();
		SaveEventBadgeData();
		SaveHelpData();
		SaveEventHelpData();
		SaveDressData();

		//保存日時
		LogoutDateTime = System.DateTime.Now;

		// The logout stamp is staged just before this flush, so the next launch measures the time
		// away from this save.
		PlayerPrefs.Save();
		// Runs after the Save* calls because it reads Achieve and EventBadge back from
		// PlayerPrefs, which SaveAchieveData and SaveEventBadgeData have just refreshed. The cat
		// and building lists have also just been sorted by their saves.
		SendSaveData();
	}

	/// <summary>
	/// ユーザーデータをサーバーに保存.
	/// The profile and the house that friends see (their friend
	/// lists and visits), once the user is registered.
	/// </summary>
	private void SendSaveData()
	{
		// An empty or null generated id skips the upload; the local save above has already
		// happened.
		if (string.IsNullOrEmpty(MainManager.User.GenerateId))
		{
			return;
		}
		// A null result is possible when no cat matches favoriteNo and favoriteIdentity. In that
		// case size and exp are sent as 0 and no dress is looked up.
		UserCatData favorite = GetUserCatData(favoriteNo, favoriteIdentity);
		// The dress item is sent only when CheckUseCatData confirms it is on the favorite cat;
		// otherwise 0 is sent.
		UserDressData dress = favorite == null ? null : GetDressDataFromCatData(favorite.catNo, favorite.identity);
		// The response callback is empty, so the result does not change local state. The arguments
		// after null alternate between a Post key and its value.
		new JALNEDOR.Json.JsonController<JALNEDOR.Json.JsonBase>(JALNEDOR.Url.Save("SaveData"), (r) => { }, null,
			Post.GenerateId, MainManager.User.GenerateId,
			Post.UserName, userName,
			Post.Comment, comment,
			Post.CatNo, favoriteNo,
			Post.CatSize, favorite == null ? 0 : favorite.size,
			Post.CatExp, favorite == null ? 0 : favorite.stroke,
			Post.CatDress, dress != null && dress.CheckUseCatData(favorite) ? dress.itemNo : 0,
			Post.BadgeAll, Achieve,
			Post.BadgeSelect, selectBadge,
			Post.EventBadge, EventBadge,
			Post.Toy, GetUserBuildingString(BuildingCategory.Toy),
			Post.Furniture, GetUserBuildingString(BuildingCategory.Furniture),
			Post.Interior, GetUserBuildingString(BuildingCategory.Unique),
			Post.Cat, GetUserCatString(),
			Post.Dress, GetUserDressString());
	}

	#region -- int -------------------------

	/// <summary>
	/// Any field written with this separator must not itself contain "_". The ints and the 1/0
	/// flags meet that; a minus sign does not clash.
	/// </summary>
	private const string IntDataSeparator = "_";
	private const string IntDataKey = "SaveData.IntDataKey";
	/// <summary>
	/// Upper bound that SetPlusContinue clamps to.
	/// </summary>
	private const int PlusContinueMax = 5;    //　追加挑戦が連続何回まで可能か

	/// <summary>
	/// 保存する文字列を作成
	/// </summary>
	public string GetAllIntDataString()
	{
		// Writes every field in IntDataEnum order, joined with "_". Flags are written as 1 or 0,
		// and float timers are cast to int, which cuts toward zero (12.7 becomes 12, -3.9 becomes
		// -3). For example, coin 50, diamond 3 and padPoint 100 start the string as "50_3_100".
		string dataString = string.Empty;

		dataString += coin.ToString();
		dataString += IntDataSeparator + diamond.ToString();
		dataString += IntDataSeparator + padPoint.ToString();
		dataString += IntDataSeparator + life.ToString();
		dataString += IntDataSeparator + puzzleStar.ToString();
		dataString += IntDataSeparator + favoriteNo.ToString();
		dataString += IntDataSeparator + favoriteIdentity.ToString();
		// Flags are stored as 1 or 0. SetIntData reads only 1 back as true.
		dataString += IntDataSeparator + (japanese == true ? 1 : 0).ToString();
		dataString += IntDataSeparator + (heart).ToString();
		dataString += IntDataSeparator + (catCapacityHouse).ToString();
		dataString += IntDataSeparator + (catCapacityStudio).ToString();
		dataString += IntDataSeparator + (lifeNotice == true ? 1 : 0).ToString();
		dataString += IntDataSeparator + (heartNotice == true ? 1 : 0).ToString();
		dataString += IntDataSeparator + (couplingNotice == true ? 1 : 0).ToString();
		dataString += IntDataSeparator + selectBadge.ToString();	// 表示されているバッジ
		dataString += IntDataSeparator + polishSpring.ToString();
		dataString += IntDataSeparator + polishSummer.ToString();
		dataString += IntDataSeparator + polishAutumn.ToString();
		dataString += IntDataSeparator + polishWinter.ToString();
		dataString += IntDataSeparator + clearContestEasy.ToString();
		dataString += IntDataSeparator + clearContestNormal.ToString();
		dataString += IntDataSeparator + clearContestHard.ToString();
		dataString += IntDataSeparator + clearContestVeryHard.ToString();
		dataString += IntDataSeparator + puzzleCross.ToString();
		dataString += IntDataSeparator + puzzleRainbow.ToString();
		dataString += IntDataSeparator + puzzleBomb.ToString();
		dataString += IntDataSeparator + puzzleShuffle.ToString();
		dataString += IntDataSeparator + puzzleHammer.ToString();
		dataString += IntDataSeparator + puzzleColorHammer.ToString();
		dataString += IntDataSeparator + (alwaysOpenNews == true ? 1 : 0).ToString();
		// Only whole seconds survive a save, so up to one second of a running cooldown is lost.
		dataString += IntDataSeparator + ((int)rouletteVideoTimer).ToString();
		dataString += IntDataSeparator + rouletteVideoShorter.ToString();
		dataString += IntDataSeparator + totalLogin.ToString();
		dataString += IntDataSeparator + itemUseTotal.ToString();
		dataString += IntDataSeparator + puzzleClearTotal.ToString();
		dataString += IntDataSeparator + plusContinue.ToString();
		dataString += IntDataSeparator + puzzleGameOverTotal.ToString();
		// The life and heart timers also lose their fractions here, as the roulette timer does.
		dataString += IntDataSeparator + ((int)addLifeTimer).ToString();
		dataString += IntDataSeparator + ((int)addHeartTimer).ToString();
		dataString += IntDataSeparator + totalCaptureCount.ToString();
		dataString += IntDataSeparator + totlaShareCount.ToString();
		// From here the ints are appended without ToString. String concatenation produces the same
		// digits.
		dataString += IntDataSeparator + captureStudioCount;
		dataString += IntDataSeparator + shareStudioRewardCount;
		dataString += IntDataSeparator + shareAlbumRewardCount;
		dataString += IntDataSeparator + sharePuzzleRewardCount;
		dataString += IntDataSeparator + shareProfileRewardCount;
		dataString += IntDataSeparator + shareContestCaptureRewardCount;
		dataString += IntDataSeparator + shareContestResultRewardCount;
		dataString += IntDataSeparator + convertPadPoint;
		dataString += IntDataSeparator + convertDiamond;
		dataString += IntDataSeparator + appRateCount;
		dataString += IntDataSeparator + secondAppRateFlg;
		dataString += IntDataSeparator + newestLimitedCat;
		dataString += IntDataSeparator + heartShard;
		dataString += IntDataSeparator + furnitureCapacityHouse;
		dataString += IntDataSeparator + furnitureCapacityStudio;
		dataString += IntDataSeparator + useFriendCount;
		dataString += IntDataSeparator + ((int)heartVideoTimer).ToString();
		dataString += IntDataSeparator + mainTutorial;
		dataString += IntDataSeparator + studioTutorial;
		dataString += IntDataSeparator + contestTutorial;
		dataString += IntDataSeparator + furnitureGachaTicket;
		dataString += IntDataSeparator + dressGachaTicket;
		dataString += IntDataSeparator + lastSaleId;
		dataString += IntDataSeparator + openSaleCount;
		dataString += IntDataSeparator + newItemVersion;
		dataString += IntDataSeparator + newMutationId;
		// Last field, matching ReadEventHelp, the final entry before Max.
		dataString += IntDataSeparator + (readEventHelp == true ? 1 : 0).ToString();

		return dataString;
	}

	/// <summary>
	/// intDataEnumに対応する変数に、valueを代入
	/// </summary>
	/// <param name="intDataEnum"></param>
	/// <param name="value"></param>
	private void SetIntData(IntDataEnum intDataEnum, int value)
	{
		// Sets one field from one parsed value. Indices with no matching case fall to default and
		// are ignored, so a string with extra fields still loads.
		switch (intDataEnum)
		{
			case IntDataEnum.Coin:
				coin = value;
				break;
			case IntDataEnum.Diamond:
				diamond = value;
				break;
			case IntDataEnum.PadPoint:
				padPoint = value;
				break;
			case IntDataEnum.Life:
				life = value;
				break;
			case IntDataEnum.PuzzleStar:
				puzzleStar = value;
				break;
			case IntDataEnum.FavoriteNo:
				favoriteNo = value;
				break;
			case IntDataEnum.FavoriteIdentity:
				favoriteIdentity = value;
				break;
			case IntDataEnum.Japanese:
				// Only exactly 1 means true. Any other stored number, 0 or otherwise, gives false.
				japanese = value == 1 ? true : false;
				break;
			case IntDataEnum.Heart:
				heart = value;
				break;
			case IntDataEnum.CatCapacityHouse:
				catCapacityHouse = value;
				break;
			case IntDataEnum.CatCapacityStudio:
				catCapacityStudio = value;
				break;
			case IntDataEnum.LifeNotice:
				lifeNotice = (value == 1) ? true : false;
				break;
			case IntDataEnum.HeartNotice:
				heartNotice = (value == 1) ? true : false;
				break;
			case IntDataEnum.CouplingNotice:
				couplingNotice = value == 1 ? true : false;
				break;
			case IntDataEnum.SelectBadge:
				selectBadge = value;
				break;
			case IntDataEnum.PolishSpring:
				polishSpring = value;
				break;
			case IntDataEnum.PolishSummer:
				polishSummer = value;
				break;
			case IntDataEnum.PolishAutumn:
				polishAutumn = value;
				break;
			case IntDataEnum.PolishWinter:
				polishWinter = value;
				break;
			case IntDataEnum.ClearContestEasy:
				clearContestEasy = value;
				break;
			case IntDataEnum.ClearContestNormal:
				clearContestNormal = value;
				break;
			case IntDataEnum.ClearContestHard:
				clearContestHard = value;
				break;
			case IntDataEnum.ClearContestVeryHard:
				clearContestVeryHard = value;
				break;
			case IntDataEnum.PuzzleCross:
				puzzleCross = value;
				break;
			case IntDataEnum.PuzzleRainbow:
				puzzleRainbow = value;
				break;
			case IntDataEnum.PuzzleBomb:
				puzzleBomb = value;
				break;
			case IntDataEnum.PuzzleShuffle:
				puzzleShuffle = value;
				break;
			case IntDataEnum.PuzzleHammer:
				puzzleHammer = value;
				break;
			case IntDataEnum.PuzzleColorHammer:
				puzzleColorHammer = value;
				break;
			case IntDataEnum.AlwaysOpenNews:
				alwaysOpenNews = value == 1 ? true : false;
				break;
			case IntDataEnum.RouletteVideoTimer:
				// The saved whole seconds come back as a float timer.
				rouletteVideoTimer = value;
				break;
			case IntDataEnum.RouletteVideoShorter:
				rouletteVideoShorter = value;
				break;
			case IntDataEnum.TotalLogin:
				totalLogin = value;
				break;
			case IntDataEnum.ItemUseTotal:
				itemUseTotal = value;
				break;
			case IntDataEnum.PuzzleClearTotal:
				puzzleClearTotal = value;
				break;
			case IntDataEnum.PlusContinue:
				plusContinue = value;
				break;
			case IntDataEnum.PuzzleGameOverTotal:
				puzzleGameOverTotal = value;
				break;
			case IntDataEnum.AddLifeTimer:
				addLifeTimer = value;
				break;
			case IntDataEnum.AddHeartTimer:
				addHeartTimer = value;
				break;
			case IntDataEnum.TotalCaptureCount:
				totalCaptureCount = value;
				break;
			case IntDataEnum.TotalShareCount:
				totlaShareCount = value;
				break;
			case IntDataEnum.CaptureStudioCount:
				captureStudioCount = value;
				break;
			case IntDataEnum.ShareStudioRewardCount:
				shareStudioRewardCount = value;
				break;
			case IntDataEnum.ShareAlbumRewardCount:
				shareAlbumRewardCount = value;
				break;
			case IntDataEnum.SharePuzzleRewardCount:
				sharePuzzleRewardCount = value;
				break;
			case IntDataEnum.ShareProfileRewardCount:
				shareProfileRewardCount = value;
				break;
			case IntDataEnum.ShareContestCaptureRewardCount:
				shareContestCaptureRewardCount = value;
				break;
			case IntDataEnum.ShareContestResultRewardCount:
				shareContestResultRewardCount = value;
				break;
			case IntDataEnum.ConvertPadPoint:
				convertPadPoint = value;
				break;
			case IntDataEnum.ConvertDiamond:
				convertDiamond = value;
				break;
			case IntDataEnum.AppRateCount:
				appRateCount = value;
				break;
			case IntDataEnum.SecondAppRateFlg:
				secondAppRateFlg = value;
				break;
			case IntDataEnum.NewestLimitedCat:
				newestLimitedCat = value;
				break;
			case IntDataEnum.HeartShard:
				heartShard = value;
				break;
			case IntDataEnum.FurnitureCapacityHouse:
				furnitureCapacityHouse = value;
				break;
			case IntDataEnum.FurnitureCapacityStudio:
				furnitureCapacityStudio = value;
				break;
			case IntDataEnum.UseFriendCount:
				useFriendCount = value;
				break;
			case IntDataEnum.HeartVideoTimer:
				heartVideoTimer = value;
				break;
			case IntDataEnum.MainTutorial:
				mainTutorial = value;
				break;
			case IntDataEnum.StudioTutorial:
				studioTutorial = value;
				break;
			case IntDataEnum.ContestTutorial:
				contestTutorial = value;
				break;
			case IntDataEnum.FurnitureGachaTicket:
				furnitureGachaTicket = value;
				break;
			case IntDataEnum.DressGachaTicket:
				dressGachaTicket = value;
				break;
			case IntDataEnum.LastSaleId:
				lastSaleId = value;
				break;
			case IntDataEnum.OpenSaleCount:
				openSaleCount = value;
				break;
			case IntDataEnum.NewItemVersion:
				newItemVersion = value;
				break;
			case IntDataEnum.NewMutationId:
				newMutationId = value;
				break;
			case IntDataEnum.ReadEventHelp:
				readEventHelp = value == 1 ? true : false;
				break;
			// Reached for Max and any index past it, which are ignored.
			default:
				break;
		}
	}

	/// <summary>
	/// IntDataプロパティ
	/// </summary>
	public static string IntData
	{
		get
		{
			// The raw "_" joined string exactly as GetAllIntDataString produced it. It is empty
			// when never saved.
			return PlayerPrefs.GetString(IntDataKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(IntDataKey, value);
		}
	}

	/// <summary>
	/// IntDataを読み込む
	/// </summary>
	public void LoadIntData()
	{
		// With a stored string, every field present in it overwrites the matching field. On a
		// first run the language follows the device, and the cat and furniture capacities are set
		// to the same starting values as the field initializers.
		if (PlayerPrefs.HasKey(IntDataKey))
		{
			SetAllIntData(IntData);
		}
		else
		{
			// Japanese is true only when the device language is Japanese; every other language
			// starts in English.
			japanese = (Application.systemLanguage == SystemLanguage.Japanese) ? true : false;
			catCapacityHouse = 1;
			catCapacityStudio = 1;
			furnitureCapacityHouse = 5;
			furnitureCapacityStudio = 5;
		}
	}

	/// <summary>
	/// 文字列からデータを取得
	/// </summary>
	public void SetAllIntData(string data)
	{
		// Splits on "_" and sends field i to SetIntData. Empty fields are skipped and keep their
		// current value. Each non-empty field must be an integer for int.Parse.
		string[] split = data.Split(IntDataSeparator[0]);
		if (split != null)
		{
			for (int i = 0, max = split.Length; i < max; i++)
			{
				if (!string.IsNullOrEmpty(split[i]))
				{
					// The position becomes the enum value: field 0 is Coin, and field 3 is Life.
					SetIntData((IntDataEnum)i, int.Parse(split[i]));
				}
			}
		}
	}

	/// <summary>
	/// intDataをセーブ
	/// </summary>
	public void SaveIntData()
	{
		// Only stages the string; it is flushed by SaveAllData or a later PlayerPrefs.Save.
		IntData = GetAllIntDataString();
	}



	/// <summary>
	/// 属性別のポリッシュ数
	/// </summary>
	/// <param name="element"></param>
	/// <returns></returns>
	public int GetPolishCount(int element)
	{
		// Elements 1 to 4 map to spring, summer, autumn and winter. Any other value gives 0.
		switch (element)
		{
			// 春
			case 1:
				return polishSpring;
			// 夏
			case 2:
				return polishSummer;
			// 秋
			case 3:
				return polishAutumn;
			//冬
			case 4:
				return polishWinter;
		}

		return 0;
	}

	/// <summary>
	/// 属性別のポリッシュ数を足す
	/// </summary>
	/// <param name="element"></param>
	/// <param name="num"></param>
	public void AddPolishCount(int element, int num)
	{
		// Other element values change nothing and skip the achievement update below.
		switch (element)
		{
			// 春
			case 1:
				polishSpring += num;
				break;
			// 夏
			case 2:
				polishSummer += num;
				break;
			// 秋
			case 3:
				polishAutumn += num;
				break;
			//冬
			case 4:
				polishWinter += num;
				break;
		}
		if (1 <= element && element <= 4)
		{
			// The arithmetic relies on the four polish achievement types sitting next to each
			// other in season order. For example, element 3 gives PolishSpring + 2, the autumn
			// entry, and its step is recomputed from the new autumn total.
			AchieveManager.AchieveType achieveType = AchieveManager.AchieveType.PolishSpring + (element - 1);
			SetAchieveStep(achieveType, AchieveManager.GetStep(achieveType, GetPolishCount(element)));
		}
	}

	/// <summary>
	/// 見事コンでクリアした数
	/// </summary>
	/// <param name="level"></param>
	/// <returns></returns>
	public int GetClearContest(int level)
	{
		// Levels 1 to 4 map to easy, normal, hard and very hard. Any other value gives 0.
		switch (level)
		{
			case 1:
				return clearContestEasy;
			case 2:
				return clearContestNormal;
			case 3:
				return clearContestHard;
			case 4:
				return clearContestVeryHard;
		}

		return 0;
	}

	/// <summary>
	/// 見事コンでクリアした数を足す
	/// </summary>
	/// <param name="level"></param>
	public void AddClearContest(int level)
	{
		switch (level)
		{
			case 1:
				clearContestEasy++;
				break;
			case 2:
				clearContestNormal++;
				break;
			case 3:
				clearContestHard++;
				break;
			case 4:
				clearContestVeryHard++;
				break;
		}
		if (1 <= level && level <= 4)
		{
			// Relies on the four contest achievement types being consecutive in level order. For
			// example, level 2 gives ClearContestEasy + 1, updated from the new normal count.
			AchieveManager.AchieveType achieveType = AchieveManager.AchieveType.ClearContestEasy + (level - 1);
			SetAchieveStep(achieveType, AchieveManager.GetStep(achieveType, GetClearContest(level)));
		}
	}

	/// <summary>
	/// 追加挑戦の回数取得
	/// </summary>
	/// <returns></returns>
	public int GetPlusContinue()
	{
		return plusContinue;
	}

	/// <summary>
	/// 追加挑戦の回数をセット
	/// </summary>
	/// <param name="num"></param>
	public void SetPlusContinue(int num)
	{
		// The value is clamped to 0..PlusContinueMax: 7 becomes 5, and -2 becomes 0.
		plusContinue = num;
		if (plusContinue > PlusContinueMax)
		{
			plusContinue = PlusContinueMax;
		}
		else if (plusContinue < 0)
		{
			plusContinue = 0;
		}
	}

	/// <summary>
	/// ログインのたびに実行
	/// </summary>
	public void LoginBonusAction()
	{
		// Counts the login and raises the login achievement step from the new total.
		totalLogin++;
		SetAchieveStep(AchieveManager.AchieveType.TotalLogin, AchieveManager.GetStep(AchieveManager.AchieveType.TotalLogin, totalLogin));
		// These counters are reset to 0 at each login. The cumulative totals, such as
		// totalCaptureCount and totlaShareCount, are not touched.
		captureStudioCount = 0;
		shareStudioRewardCount = 0;
		shareAlbumRewardCount = 0;
		sharePuzzleRewardCount = 0;
		shareProfileRewardCount = 0;
		shareContestCaptureRewardCount = 0;
		shareContestResultRewardCount = 0;
		convertPadPoint = 0;
		convertDiamond = 0;
		useFriendCount = 0;
	}

	#endregion

	#region -- String ----------------------

	private const string StringDataSeparator = "_";
	private const string StringDataKey = "SaveData.StringDataKey";

	/// <summary>
	/// stringDataEnumに対応する変数に、valueを代入
	/// </summary>
	/// <param name="stringDataEnum"></param>
	/// <param name="value"></param>
	private void SetStringData(StringDataEnum stringDataEnum, string value)
	{
		// Indices without a case, including Max, are ignored.
		switch (stringDataEnum)
		{
			case StringDataEnum.Comment:
				comment = value;
				break;
			case StringDataEnum.UserName:
				userName = value;
				break;
			case StringDataEnum.TakeoverPassword:
				takeoverPassword = value;
				break;
			case StringDataEnum.TakeoverUid:
				takeoverUid = value;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 保存する文字列を作成
	/// </summary>
	public string GetAllStringDataString()
	{
		// Fields are joined with "_" in StringDataEnum order, each written by EscapeStringData. On
		// load an empty field is skipped and keeps its default.
		string dataString = string.Empty;

		dataString += EscapeStringData(comment);
		dataString += StringDataSeparator + EscapeStringData(userName);
		dataString += StringDataSeparator + EscapeStringData(takeoverPassword);
		dataString += StringDataSeparator + EscapeStringData(takeoverUid);

		return dataString;
	}

	/// <summary>
	/// "%" and the separator in a field are written as "%25" and "%5F", so a field may hold them.
	/// </summary>
	private static string EscapeStringData(string value)
	{
		return (value ?? string.Empty).Replace("%", "%25").Replace(StringDataSeparator, "%5F");
	}

	/// <summary>
	/// Undoes EscapeStringData: "%5F" first, so a "%255F" written for "%5F" comes back whole.
	/// </summary>
	private static string UnescapeStringData(string value)
	{
		return value.Replace("%5F", StringDataSeparator).Replace("%25", "%");
	}

	/// <summary>
	/// StringDataプロパティ
	/// </summary>
	public static string StringData
	{
		get
		{
			// The escaped, "_" joined string. It is empty when never saved.
			return PlayerPrefs.GetString(StringDataKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(StringDataKey, value);
		}
	}

	/// <summary>
	/// stringDataEnumを読み込む
	/// </summary>
	public void LoadStringData()
	{
		// With no stored string, all four fields keep their empty initial values.
		if (PlayerPrefs.HasKey(StringDataKey))
		{
			SetAllStringData(StringData);
		}
		else
		{
			
		}
	}

	/// <summary>
	/// 文字列からデータを取得
	/// </summary>
	public void SetAllStringData(string data)
	{
		// Splitting on "_" is sound here only because EscapeStringData wrote every "_" inside a
		// field as "%5F".
		string[] split = data.Split(StringDataSeparator[0]);
		if (split != null)
		{
			for (int i = 0, max = split.Length; i < max; i++)
			{
				if (!string.IsNullOrEmpty(split[i]))
				{
					// The position becomes the StringDataEnum value; for example, field 1 fills
					// userName.
					SetStringData((StringDataEnum)i, UnescapeStringData(split[i]));
				}
			}
		}
	}

	/// <summary>
	/// StringDataをセーブ
	/// </summary>
	public void SaveStringData()
	{
		// Only stages the string, like SaveIntData.
		StringData = GetAllStringDataString();
	}

	#endregion

	#region -- Building --------------------

	/// <summary>
	/// Buildings are saved as JSON under this key. The "," separator is used only for the server
	/// string built by GetUserBuildingString.
	/// </summary>
	private const string BuildingKey = "SaveData.Building";
	private const string BuildingDataSeparator = ",";
	/// <summary>
	/// Replaced by LoadUserBuilding during InitializeAllData, which always supplies a non-null data
	/// list. Most methods below index that list directly.
	/// </summary>
	public UserBuilding UserBuilding;

	/// <summary>
	/// 保有数を建物IDリストから取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetBuildingPossesionNum(int id)
	{
		// Counts copies of one building id, leaving out relinquished ones.
		int num = 0;
		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (UserBuilding.data[i].itemNo == id && UserBuilding.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 所持（放棄場含む）
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public bool HaveObtainedBuilding(int id)
	{
		// Relinquished copies count here, so this tells whether the id was ever obtained.
		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (UserBuilding.data[i].itemNo == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 保有数を取得
	/// </summary>
	/// <returns></returns>
	public int GetBuildingPossesionNum()
	{
		int num = 0;
		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (UserBuilding.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 放棄場から探し、あれば返します
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public UserBuildingData GetRelinquishBuildingData(int id)
	{
		// The first relinquished copy of the id is moved to the end of the list and returned; its
		// useFlag is left as it is. The method returns right after RemoveAt, so the shortened list
		// is never iterated again.
		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (UserBuilding.data[i].itemNo == id && UserBuilding.data[i].useFlag == (int)UseFlag.Relinquish)
			{
				// あった
				UserBuildingData buildingData = UserBuilding.data[i];

				// 最終に移動
				UserBuilding.data.RemoveAt(i);
				UserBuilding.data.Add(buildingData);

				return buildingData;
			}
		}
		// なかった
		return null;
	}

	/// <summary>
	/// 建物を新しく追加
	/// </summary>
	/// <param name="id"></param>
	public void AddNewBuilding(int id)
	{
		// Ids with no master record are ignored, and nothing is added.
		MstBuilding building = MstData.GetMstBuilding(id);
		if (building == null)
		{
			return;
		}
		// The next identity counts relinquished copies too, so identity numbers are not reused
		// while those copies remain.
		int identity = GetBuildingIdentity(id);

		// ユーザーデータ
		UserBuilding.data.Add(new UserBuildingData(id, identity, (int)UseFlag.Unused, GetUserBuildingDataList(id).Count));
		// The new entry's typeSort is the number of non-relinquished copies counted before the
		// add, which places it after them. The type achievement counts distinct ids, relinquished
		// included. SaveBuildingData(true) flushes to disk at once.
		SetAchieveStep(AchieveManager.AchieveType.BuildingType, AchieveManager.GetStep(AchieveManager.AchieveType.BuildingType, GetBuildingTypeNum()));
		SaveBuildingData(true);
	}

	/// <summary>
	/// 建物の個体番号を取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetBuildingIdentity(int id)
	{
		// Returns one more than the highest identity of that id, or 0 when there is none. For
		// example, identities 0 and 2 give 3.
		int identity = -1;
		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (UserBuilding.data[i].itemNo != id)
			{
				continue;
			}

			// 個体番号が今までの最大より大きいなら更新
			if (UserBuilding.data[i].identity > identity)
			{
				identity = UserBuilding.data[i].identity;
			}
		}

		identity++;

		return identity;
	}

	/// <summary>
	/// まだ配置されていないデータがあるか
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public UserBuildingData GetUnusedBuildingData(int id)
	{
		// Returns the first Unused copy in list order, or null if every copy is placed or
		// relinquished.
		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (UserBuilding.data[i].itemNo != id)
			{
				continue;
			}

			if (UserBuilding.data[i].useFlag == (int)UseFlag.Unused)
			{
				// 一個みつけたらよし！
				return UserBuilding.data[i];
			}
		}

		return null;
	}

	/// <summary>
	/// リストに含まれているか調べる
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public List<UserBuildingData> GetUserBuildingDataList(int id)
	{
		// Returns null when UserBuilding or its list is missing. Otherwise it returns a new list
		// of the non-relinquished copies of the id, in list order.
		List<UserBuildingData> returnList = new List<UserBuildingData>();

		if (UserBuilding == null || UserBuilding.data == null)
		{
			return null;
		}

		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			// 種類が違う
			if (UserBuilding.data[i].itemNo != id)
			{
				continue;
			}

			// 放棄場
			if (UserBuilding.data[i].useFlag == (int)UseFlag.Relinquish)
			{
				continue;
			}

			returnList.Add(UserBuilding.data[i]);
		}

		return returnList;
	}

	/// <summary>
	/// 建物がいくつあるか調べる
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetBuildingNum(int id, UseFlag useFlag)
	{
		// Counts copies of the id whose useFlag equals the given flag exactly.
		int returnNum = 0;

		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (UserBuilding.data[i].itemNo == id && UserBuilding.data[i].useFlag == (int)useFlag)
			{
				returnNum++;
			}
		}

		return returnNum;
	}

	/// <summary>
	/// 建物の種類がいくつあるか調べる
	/// </summary>
	/// <returns></returns>
	public int GetBuildingTypeNum()
	{
		// Distinct itemNo values over all entries, relinquished ones included.
		List<int> typeList = new List<int>();

		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (!typeList.Contains(UserBuilding.data[i].itemNo))
			{
				typeList.Add(UserBuilding.data[i].itemNo);
			}
		}

		return typeList.Count;
	}

	/// <summary>
	/// 建物を放棄する
	/// </summary>
	/// <param name="userBuilding"></param>
	public void RelinquishBuilding(UserBuildingData userBuilding)
	{
		// Gathers every entry of the same itemNo, relinquished ones included, so the renumbering
		// below covers them all.
		List<UserBuildingData> typeList = new List<UserBuildingData>();
		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			// 種類がちがう
			if (UserBuilding.data[i].itemNo != userBuilding.itemNo)
			{
				continue;
			}
			typeList.Add(UserBuilding.data[i]);
		}

		// Because this is set before the sort, the entry being relinquished takes part with this
		// large value. The loop then renumbers typeSort from 0 to n-1 in the order CompareSort
		// gives.
		userBuilding.typeSort = 99999;

		// 放棄する建物を末尾にする
		typeList.Sort(UserBuildingData.CompareSort);

		for (int i = 0, max = typeList.Count; i < max; i++)
		{
			typeList[i].typeSort = i;
		}

		userBuilding.Erase();
	}

	/// <summary>
	/// 建物がいくつあるか調べる(全体)
	/// </summary>
	/// <param name="useFlag"></param>
	/// <returns></returns>
	public int GetBuildingNum(UseFlag useFlag)
	{
		// Counts entries of every id whose useFlag equals the given flag.
		int returnNum = 0;

		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			if (UserBuilding.data[i].useFlag == (int)useFlag)
			{
				returnNum++;
			}
		}

		return returnNum;
	}

	/// <summary>
	/// 文字列を取得
	/// </summary>
	/// <returns></returns>
	public string GetUserBuildingString(BuildingCategory buildingCategory)
	{
		// The category lookup sorts UserBuilding.data in place as a side effect. The selected
		// entries are joined with "," using each one's ConvertToString, and an empty category
		// gives an empty string.
		List<UserBuildingData> list = GetUserBuildingDataList(buildingCategory);
		string returnStr = string.Empty;
		if (list == null || list.Count == 0)
		{
			return returnStr;
		}
		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (i > 0)
			{
				returnStr += BuildingDataSeparator;
			}

			returnStr += list[i].ConvertToString();
		}

		return returnStr;
	}

	/// <summary>
	/// 建物のリストを取得
	/// </summary>
	/// <param name="buildingCategory"></param>
	/// <returns></returns>
	public List<UserBuildingData> GetUserBuildingDataList(BuildingCategory buildingCategory)
	{
		List<UserBuildingData> returnList = new List<UserBuildingData>();

		if (UserBuilding == null || UserBuilding.data == null)
		{
			return null;
		}

		// This in-place sort reorders the shared list for every caller, so index positions held
		// elsewhere do not survive it.
		UserBuilding.data.Sort(UserBuildingData.CompareSort);

		// 建物のデータを取得
		MstBuilding mstBuilding = null;
		for (int i = 0, max = UserBuilding.data.Count; i < max; i++)
		{
			// The master record is fetched again only when itemNo changes from the previous entry,
			// so runs of the same id share one lookup.
			if (mstBuilding == null || mstBuilding.id != UserBuilding.data[i].itemNo)
			{
				mstBuilding = MstData.GetMstBuilding(UserBuilding.data[i].itemNo);
			}

			if (mstBuilding == null)
			{
				// Entries whose id has no master record are left out. There is no useFlag filter,
				// so relinquished entries of the category are included.
				continue;
			}

			if (mstBuilding.category != (int)buildingCategory)
			{
				continue;
			}

			returnList.Add(UserBuilding.data[i]);
		}

		return returnList;
	}

	/// <summary>
	/// 建物のデータをセーブ
	/// </summary>
	public void SaveBuildingData(bool save = false)
	{
		// Sorts with CompareSort before serializing, so the saved JSON and the live list share
		// that order.
		UserBuilding.data.Sort(UserBuildingData.CompareSort);
		string json = JsonUtility.ToJson(UserBuilding);

		SaveUserBuildingPrefs(json, save);
	}

	/// <summary>
	/// 建物のデータをセーブ（保存先指定）
	/// </summary>
	public void SaveUserBuildingPrefs(string json, bool save = false)
	{
		// Stages the JSON. Passing true also flushes PlayerPrefs at once, as AddNewBuilding does.
		PlayerPrefs.SetString(BuildingKey, json);
		if (save) PlayerPrefs.Save();
	}

	/// <summary>
	/// 建物のデータをロードする.
	/// </summary>
	/// <returns>The user building.</returns>
	public UserBuilding LoadUserBuilding()
	{
		// Never returns null. A missing key gives an empty collection.
		UserBuilding returnDate = null;
		//ハウスデータのあるなし
		if (PlayerPrefs.HasKey(BuildingKey)){
			string buildingJson = LoadUserBuildingPrefs();

			returnDate = JsonUtility.FromJson<UserBuilding>(buildingJson);
			// JsonUtility leaves data null when the JSON has no list, so an empty list is put in
			// its place.
			if (returnDate.data == null){
				returnDate.data = new List<UserBuildingData>();
			}

			return returnDate;
		}else{
			returnDate = new UserBuilding();
			returnDate.data = new List<UserBuildingData>();
			return returnDate;
		}
	}

	/// <summary>
	/// 建物のデータをロードする(保存先指定)
	/// </summary>
	public string LoadUserBuildingPrefs()
	{
		return PlayerPrefs.GetString(BuildingKey, string.Empty);
	}
	#endregion



	#region ---- ネコ ----------------

	/// <summary>
	/// Cats are saved as JSON under this key. The "," separator joins the server string in
	/// GetUserCatString.
	/// </summary>
	private const string CatKey = "SaveData.Cat";
	private const string CatDataSeparator = ",";
	/// <summary>
	/// Filled by LoadUserCat during InitializeAllData. The timer methods return when it is null, as
	/// on an instance whose Awake returned before loading.
	/// </summary>
	public UserCat UserCat;

	/// <summary>
	/// 配合残り時間
	/// </summary>
	void InitializeCatTime(float minusTime)
	{
		// The elapsed seconds are applied to every cat that is in a mix, still waiting and not
		// relinquished.
		if (UserCat == null)
		{
			return;
		}

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			//使われていない配合している時間がない
			if (UserCat.data[i].useFlag == (int)UseFlag.Relinquish || UserCat.data[i].mix == 0 || UserCat.data[i].wait == 0)
			{
				continue;
			}

			// The wait is clamped at 0. For example, a wait of 500 with 800 seconds away becomes
			// 0, and from then on the skip condition above leaves it alone.
			UserCat.data[i].wait -= minusTime;
			if (UserCat.data[i].wait < 0)
			{
				UserCat.data[i].wait = 0;
			}
		}
	}

	/// <summary>
	/// 配合所アップデートタイムに更新
	/// </summary>
	void UpdateCatTime()
	{
		if (UserCat == null)
		{
			return;
		}

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			//使われていない配合している時間がない
			if (UserCat.data[i].useFlag == (int)UseFlag.Relinquish || UserCat.data[i].mix == 0 || UserCat.data[i].wait == 0)
			{
				continue;
			}

			// Same reduction and clamp as InitializeCatTime, applied each frame with deltaTime.
			UserCat.data[i].wait -= Time.deltaTime;
			if (UserCat.data[i].wait < 0)
			{
				UserCat.data[i].wait = 0;
			}
		}
	}

	/// <summary>
	/// 配合中のネコのデータ取る
	/// </summary>
	/// <param name="mix"></param>
	/// <returns></returns>
	public List<UserCatData> GetMixUserCatData(int mix)
	{
		// Non-relinquished cats whose mix equals the given value. Passing 0 returns cats that are
		// not in a mix.
		List<UserCatData> returnList = new List<UserCatData>();


		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			//放棄ネコ
			if (UserCat.data[i].useFlag == (int)UseFlag.Relinquish)
			{
				continue;
			}

			//指定した種類の配合場所に合致
			if (UserCat.data[i].mix == mix)
			{
				returnList.Add(UserCat.data[i]);
			}
		}

		return returnList;
	}

	/// <summary>
	/// 配合中のネコのデータ取る 種類も含む
	/// </summary>
	/// <param name="mix"></param>
	/// <param name="catNo"></param>
	/// <returns></returns>
	public List<UserCatData> GetMixUserCatData(int mix, int catNo)
	{
		// Like the overload above, further narrowed to one catNo.
		List<UserCatData> returnList = new List<UserCatData>();

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			//放棄ネコ
			if (UserCat.data[i].useFlag == (int)UseFlag.Relinquish)
			{
				continue;
			}

			//指定した種類の配合場所に合致
			if (UserCat.data[i].mix == mix && UserCat.data[i].catNo == catNo)
			{
				returnList.Add(UserCat.data[i]);
			}
		}

		return returnList;
	}

	/// <summary>
	/// 獲得番号からネコデータのリロード
	/// </summary>
	public UserCatData GetUserCatData(int id, int identity)
	{
		// Matches on catNo and identity without looking at useFlag, so a relinquished cat can be
		// returned.
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo == id && UserCat.data[i].identity == identity)
			{
				return UserCat.data[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// タイプで獲得番号からネコデータのリロード
	/// </summary>
	public UserCatData GetUserCatDataFromTypeSort(int id, int typeSort)
	{
		// Like GetUserCatData but matched on typeSort instead of identity, also ignoring useFlag.
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo == id && UserCat.data[i].typeSort == typeSort)
			{
				return UserCat.data[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 放棄場から探し、あれば返します
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public UserCatData GetRelinquishCatData(int id)
	{
		// Moves the first relinquished cat of the id to the list end and returns it, leaving its
		// useFlag as it is.
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo == id && UserCat.data[i].useFlag == (int)UseFlag.Relinquish)
			{
				// あった
				UserCatData catData = UserCat.data[i];

				// 最終に移動
				UserCat.data.RemoveAt(i);
				UserCat.data.Add(catData);

				return catData;
			}
		}
		// なかった
		return null;
	}

	/// <summary>
	/// ネコデータのリロード
	/// </summary>
	public List<UserCatData> GetUserCatDataFromCatNo(int catNo)
	{
		// Non-relinquished cats of one catNo, in list order. AddNewCat uses the count for the new
		// typeSort.
		List<UserCatData> newList = new List<UserCatData>();

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo == catNo && UserCat.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				newList.Add(UserCat.data[i]);
			}
		}

		return newList;
	}

	/// <summary>
	/// 指定した位置のネコをリストにいれて返す
	/// </summary>
	/// <param name="useFlag"></param>
	/// <returns></returns>
	public List<UserCatData> GetUserCatDataFromUseFlag(UseFlag useFlag)
	{
		// Cats whose useFlag equals the given flag exactly.
		List<UserCatData> returnList = new List<UserCatData>();

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].useFlag == (int)useFlag)
			{
				returnList.Add(UserCat.data[i]);
			}
		}

		return returnList;
	}

	/// <summary>
	/// 指定成功率のネコをあつめたリストを返す
	/// </summary>
	/// <param name="effectId"></param>
	/// <returns></returns>
	public List<UserCatData> GetUserCatDataFromEffectId(int effectId)
	{
		// Non-relinquished cats with the given effectId.
		List<UserCatData> returnList = new List<UserCatData>();

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].effectId == effectId && UserCat.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				returnList.Add(UserCat.data[i]);
			}
		}

		return returnList;
	}

	/// <summary>
	/// 匹数を返す
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetCatPossesionNum(int id)
	{
		// Counts non-relinquished cats of one id.
		int num = 0;

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo == id && UserCat.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				num++;
			}
		}

		return num;
	}

	/// <summary>
	/// 総匹数取得
	/// </summary>
	/// <returns></returns>
	public int GetCatPossesionNum()
	{
		// Counts all non-relinquished cats.
		int num = 0;
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// いま普通に使えるネコの総匹数
	/// </summary>
	/// <returns></returns>
	public int GetAvailableCatNum()
	{
		// Counts non-relinquished cats with mix 0, which leaves out cats busy in a mix.
		int num = 0;
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].useFlag != (int)UseFlag.Relinquish && UserCat.data[i].mix == 0)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 全体の数を取得
	/// </summary>
	/// <returns></returns>
	public int GetCatNum(UseFlag useFlag)
	{
		// Counts all cats whose useFlag equals the given flag.
		int num = 0;
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].useFlag == (int)useFlag)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 数を取得
	/// </summary>
	/// <returns></returns>
	public int GetCatNum(int id, UseFlag useFlag)
	{
		// Counts cats of one id whose useFlag equals the given flag.
		int num = 0;
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo == id && UserCat.data[i].useFlag == (int)useFlag)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 異なる種類の数を取得
	/// </summary>
	/// <returns></returns>
	public int GetCatTypeNum()
	{
		// Distinct catNo values including relinquished cats, which feeds the cat type achievement.
		List<int> typeList = new List<int>();

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (!typeList.Contains(UserCat.data[i].catNo))
			{
				typeList.Add(UserCat.data[i].catNo);
			}
		}

		return typeList.Count;
	}

	/// <summary>
	/// ネコを新しく追加
	/// </summary>
	/// <param name="id"></param>
	public void AddNewCat(int id)
	{
		// Ids with no master record add nothing.
		MstCat cat = MstData.GetMstCat(id);
		if (cat == null)
		{
			return;
		}
		int identity = GetCatIdentity(id);
		
		// ユーザーデータ
		UserCat.data.Add(new UserCatData(id, identity, (int)UseFlag.Unused, GetUserCatDataFromCatNo(id).Count));
		// The new cat got typeSort equal to the earlier count of non-relinquished cats of its id,
		// which puts it last among them. The save is then flushed at once.
		SetAchieveStep(AchieveManager.AchieveType.CatType, AchieveManager.GetStep(AchieveManager.AchieveType.CatType, GetCatTypeNum()));
		SaveCatData(true);
	}

	/// <summary>
	/// 同じネコの次番を取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetCatIdentity(int id)
	{
		// Returns one more than the highest identity of that catNo over all entries, or 0 when
		// there is none.
		int identity = -1;
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo == id)
			{
				if (UserCat.data[i].identity > identity)
				{
					identity = UserCat.data[i].identity;
				}
			}
		}
		identity++;

		return identity;
	}

	/// <summary>
	/// リストに含まれているか調べる
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public List<UserCatData> GetUserCatDataList(int id)
	{
		// Uses the same filter as GetUserCatDataFromCatNo: the given id, not relinquished.
		List<UserCatData> returnList = new List<UserCatData>();

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo != id)
			{
				continue;
			}

			if (UserCat.data[i].useFlag == (int)UseFlag.Relinquish)
			{
				continue;
			}

			returnList.Add(UserCat.data[i]);
		}

		return returnList;
	}

	/// <summary>
	/// 指定した種類のメダル数を取得 同じネコが二匹以上いた場合すべてたしますよ
	/// </summary>
	/// <param name="element"></param>
	/// <returns></returns>
	public static int GetCatTotalCharmLevelFromElement(int element)
	{
		// Static, and it goes through Instance. For every master cat of the element, it adds the
		// level number derived from stroke for each owned, non-relinquished copy.
		int count = 0;

		List<MstCat> elementCatList = MstData.GetMstCatFromElement(element);
		for (int i = 0, max = elementCatList.Count; i < max; i++)
		{
			List<UserCatData> hasCatList = SaveData.Instance.GetUserCatDataFromCatNo(elementCatList[i].id);
			for (int j = 0, max2 = hasCatList.Count; j < max2; j++)
			{
				count += MstData.GetMstCatLevelNum(hasCatList[j].stroke);
			}
		}

		return count;
	}

	/// <summary>
	/// すべて総合したみりょくメーターを返す.
	/// </summary>
	/// <returns></returns>
	public static int GetCatTotalCharmLevel()
	{
		// Sums the level numbers from stroke over every non-relinquished cat, counting duplicates
		// of one kind separately.
		int count = 0;

		//ネコすべてチェック。同じネコ何匹もいたら足すよ。
		List<UserCatData> hasCatList = Instance.UserCat.data;
		for (int i = 0, max = hasCatList.Count; i < max; i++)
		{
			//放棄してるかチェック
			if (hasCatList[i].useFlag == (int)UseFlag.Relinquish)
			{
				continue;
			}

			count += MstData.GetMstCatLevelNum(hasCatList[i].stroke);
		}

		return count;
	}

	/// <summary>
	/// ネコを放棄する
	/// </summary>
	/// <param name="userCat"></param>
	public void RelinquishCat(UserCatData userCat)
	{
		// Collects every cat of the same catNo, relinquished ones included, for renumbering.
		List<UserCatData> typeList = new List<UserCatData>();
		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			// 種類がちがう
			if (UserCat.data[i].catNo != userCat.catNo)
			{
				continue;
			}
			typeList.Add(UserCat.data[i]);
		}

		// With 99999 and the comparator below, this cat sorts after the others. Example:
		// identities 5, 6, 7 with typeSort 0, 1, 2. Relinquishing 6 orders them 5, 7, 6, and the
		// loop renumbers them 0, 1, 2.
		userCat.typeSort = 99999;

		// 放棄するネコを末尾にする
		typeList.Sort(
			(a, b) =>
			{
				// Orders by typeSort, then by identity when typeSort is equal.
				if (a.typeSort < b.typeSort)
				{
					return -1;
				}
				else if (a.typeSort > b.typeSort)
				{
					return 1;
				}
				else if (a.identity < b.identity)
				{
					return -1;
				}
				else if (a.identity > b.identity)
				{
					return 1;
				}

				return 0;
			});

		for (int i = 0, max = typeList.Count; i < max; i++)
		{
			typeList[i].typeSort = i;
		}

		// 衣装もついでに脱がせておく
		UserDressData userDressData = SaveData.Instance.GetDressDataFromCatData(userCat.catNo, userCat.identity);
		// A dress is detached only when it is linked to this cat and CheckUseCatData confirms it.
		// It goes back to Unused with its cat fields cleared.
		if (userDressData != null && userDressData.CheckUseCatData(userCat))
		{
			userDressData.catNo = 0;
			userDressData.catIdentity = 0;
			userDressData.useFlag = (int)UseFlag.Unused;
		}

		userCat.Erase();
	}

	/// <summary>
	/// 指定したIDのネコデータのリストを取ってきて、その中のtypeSortがもっとも大きいモノを返す
	/// </summary>
	/// <param name="catNo"></param>
	/// <returns></returns>
	public UserCatData GetLastAddCatData(int catNo)
	{
		// Returns the non-relinquished cat with the highest typeSort for the catNo. On a tie the
		// earlier entry in the list is kept, and null is returned when there is none.
		UserCatData returnUserCatData = null;

		for (int i = 0, max = UserCat.data.Count; i < max; i++)
		{
			if (UserCat.data[i].catNo == catNo)
			{
				if (UserCat.data[i].useFlag == (int)UseFlag.Relinquish)
				{
					continue;
				}

				if (returnUserCatData == null || returnUserCatData.typeSort < UserCat.data[i].typeSort)
				{
					returnUserCatData = UserCat.data[i];
				}
			}
		}

		return returnUserCatData;
	}

	/// <summary>
	/// 文字列を取得
	/// </summary>
	/// <returns></returns>
	public string GetUserCatString()
	{
		// Joins every cat, relinquished ones included, with "," in the current list order.
		// SaveAllData sorts that order through SaveCatData before it calls SendSaveData.
		string returnStr = string.Empty;
		
		if (UserCat == null || UserCat.data == null)
		{
			return returnStr;
		}

		List<UserCatData> list = UserCat.data;

		if (list == null || list.Count == 0)
		{
			return returnStr;
		}

		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (i > 0)
			{
				returnStr += CatDataSeparator;
			}

			returnStr += list[i].ConvertToString();
		}

		return returnStr;
	}

	/// <summary>
	/// ネコのデータをセーブ
	/// </summary>
	public void SaveCatData(bool save = false)
	{

		// Sorts by catNo, then typeSort, then identity, before serializing. The live list keeps
		// this order afterwards.
		UserCat.data.Sort(
			(a, b) =>
			{
				if (a.catNo < b.catNo)
				{
					return -1;
				}
				else if (a.catNo > b.catNo)
				{
					return 1;
				}
				else if (a.typeSort < b.typeSort)
				{
					return -1;
				}
				else if (a.typeSort > b.typeSort)
				{
					return 1;
				}
				else if (a.identity < b.identity)
				{
					return -1;
				}
				else if (a.identity > b.identity)
				{
					return 1;
				}

				return 0;
			});
		string json = JsonUtility.ToJson(UserCat);

		SaveUserCatPrefs(json, save);
	}

	/// <summary>
	/// ネコのデータをセーブ（保存先指定）
	/// </summary>
	public void SaveUserCatPrefs(string json, bool save = false)
	{
		PlayerPrefs.SetString(CatKey, json);
		if (save) PlayerPrefs.Save();
	}

	/// <summary>
	/// ネコのデータをロードする
	/// </summary>
	/// <returns>The user cat.</returns>
	public UserCat LoadUserCat()
	{
		// Never returns null. A null data list from JSON is replaced with an empty one.
		UserCat returnDate = null;

		//ネコのデータがなかったら初期化する.

		// ネコデータのあるなし
		if (PlayerPrefs.HasKey(CatKey))
		{
			string catString = LoadUserCatPrefs();

			returnDate = JsonUtility.FromJson<UserCat>(catString);
			if (returnDate.data == null)
			{
				returnDate.data = new List<UserCatData>();
			}

			return returnDate;
		}
		else
		{
			returnDate = new UserCat();
			returnDate.data = new List<UserCatData>();
			// With no saved cats the player starts with cat 1, identity 0, unused, typeSort 0.
			returnDate.data.Add(new UserCatData(1, 0, (int)UseFlag.Unused, 0));	//1匹目のネコは初期で手に入れておく
			return returnDate;
		}
	}

	/// <summary>
	/// ネコのデータをロードする(保存先指定)
	/// </summary>
	public string LoadUserCatPrefs()
	{
		return PlayerPrefs.GetString(CatKey, string.Empty);
	}
	#endregion


	#region -- Contest ---------------------

	/// <summary>
	/// 保存キー
	/// </summary>
	public const string ContestKey = "SaveData.ContestKey";
	/// <summary>
	/// Holds one rank per contest id at index id - 1, each from 0 to 3.
	/// </summary>
	public List<int> contestList;

	/// <summary>
	/// SaveStringデータ
	/// </summary>
	public static string Contest
	{
		get
		{
			// The ranks are stored as one digit per contest, with no separator.
			return PlayerPrefs.GetString(ContestKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(ContestKey, value);
		}
	}

	/// <summary>
	/// Contestを取得
	/// </summary>
	private void LoadContestData()
	{
		// Each character is read as one rank. For example, "302" gives [3, 0, 2], and an empty
		// string gives an empty list.
		contestList = new List<int>();

		string target = Contest;

		for (int i = 0, max = target.Length; i < max; i++)
		{
			contestList.Add(int.Parse(target[i].ToString()));
		}
	}

	/// <summary>
	/// contestをすべて保持
	/// </summary>
	private void SaveContestData()
	{
		if (contestList != null)
		{
			string contestStr = string.Empty;
			for (int i = 0, max = contestList.Count; i < max; i++)
			{
				// Ranks are clamped to 3 here, and in the list too, so each one fits in a single
				// digit.
				if (contestList[i] > 3)
				{
					contestList[i] = 3;
				}

				// 文字列連携
				contestStr += contestList[i].ToString();
			}

			// 保存
			Contest = contestStr;
		}
	}

	/// <summary>
	/// 指定IDから値を取得する
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetContestRank(int id)
	{
		// Ids beyond the list length return 0, meaning no rank yet.
		if (contestList.Count < id)
		{
			return 0;
		}
		else
		{
			return contestList[id - 1];
		}
	}

	/// <summary>
	/// 指定IDにランクを割り当てる
	/// </summary>
	/// <param name="id"></param>
	public bool SetContestRank(int id, int rank)
	{
		// Pads the list with zeros up to id, clamps the rank to 3 and only ever raises it.
		// Example: with [1], a call with id 3 and rank 5 gives [1, 0, 3] and returns true.
		while (contestList.Count < id)
		{
			contestList.Add(0);
		}

		if (rank > 3)
		{
			rank = 3;
		}

		// カウントアップ
		if (contestList[id - 1] < rank)
		{
			contestList[id - 1] = rank;
			return true;
		}

		// カウントアップなし
		return false;
	}

	#endregion

	#region -- Achieve ---------------------

	public const string AchieveSeparator = "_";
	/// <summary>
	/// 保存キー
	/// </summary>
	public const string AchieveKey = "SaveData.AchieveKey";

	/// <summary>
	/// Holds the reached step per achievement at index (int)AchieveType - 1.
	/// </summary>
	public List<int> achieveList;

	/// <summary>
	/// SaveStringデータ
	/// </summary>
	public static string Achieve
	{
		get
		{
			return PlayerPrefs.GetString(AchieveKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(AchieveKey, value);
		}
	}

	/// <summary>
	/// Achieveを取得
	/// </summary>
	private void LoadAchieveData()
	{
		achieveList = new List<int>();

		// "_" joined steps: "1_0_2" gives [1, 0, 2]. Empty pieces, including the one from an empty
		// string, are skipped.
		string[] split = Achieve.Split(AchieveSeparator[0]);

		for (int i = 0, max = split.Length; i < max; i++)
		{
			if (!string.IsNullOrEmpty(split[i]))
			{
				achieveList.Add(int.Parse(split[i]));
			}
		}
	}

	/// <summary>
	/// achieveをすべて保持
	/// </summary>
	private void SaveAchieveData()
	{
		if (achieveList != null)
		{
			string saveStr = string.Empty;
			// Written "_" joined in list order, so each position keeps its achievement type.
			for (int i = 0, max = achieveList.Count; i < max; i++)
			{
				if (i > 0)
				{
					saveStr += AchieveSeparator;
				}

				// 文字列連携
				saveStr += achieveList[i].ToString();
			}

			// 保存
			Achieve = saveStr;
		}
	}

	/// <summary>
	/// 指定IDから値を取得する
	/// </summary>
	/// <param name="achieveType"></param>
	/// <returns></returns>
	public int GetAchieveStep(AchieveManager.AchieveType achieveType)
	{
		// The enum value is the 1-based position, so value 1 reads slot 0. Types past the list
		// length return 0.
		int id = (int)achieveType;

		if (achieveList.Count < id)
		{
			return 0;
		}
		else
		{
			return achieveList[id - 1];
		}
	}

	/// <summary>
	/// 達成している実績の数
	/// </summary>
	/// <returns></returns>
	public int GetFinishAchieveNum()
	{
		// Adds every step together, so [1, 0, 2] gives 3.
		int num = 0;

		for (int i = 0, max = achieveList.Count; i < max; i++)
		{
			num += achieveList[i];
		}

		return num;
	}

	/// <summary>
	/// 指定IDに段階を割り当てる
	/// </summary>
	/// <param name="achieveType"></param>
	public void SetAchieveStep(AchieveManager.AchieveType achieveType, int step)
	{
		int id = (int)achieveType;

		// Pads with zeros until the slot exists. The step is then only raised, never lowered.
		while (achieveList.Count < id)
		{
			achieveList.Add(0);
		}

		if (achieveList[id - 1] < step)
		{
			achieveList[id - 1] = step;
		}
	}


	#endregion
	#region -- Puzzle ------------------

	public const string PuzzleKey = "SaveData.PuzzleKey";
	/// <summary>
	/// Holds one puzzle stage rank from 0 to 3 at index id - 1, stored one digit per stage like the
	/// contest ranks.
	/// </summary>
	public List<int> puzzleList;

	/// <summary>
	/// SaveStringデータ
	/// </summary>
	public static string Puzzle
	{
		get
		{
			return PlayerPrefs.GetString(PuzzleKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(PuzzleKey, value);
		}
	}
	
	private void LoadPuzzleData()
	{
		puzzleList = new List<int>();

		string target = Puzzle;

		// Each character becomes one rank, so "3102" gives [3, 1, 0, 2].
		for (int i = 0, max = target.Length; i < max; i++)
		{
			puzzleList.Add(int.Parse(target[i].ToString()));
		}
	}

	/// <summary>
	/// puzzleをすべて保持
	/// </summary>
	private void SavePuzzleData()
	{
		if (puzzleList != null)
		{
			string puzzleStr = string.Empty;
			for (int i = 0, max = puzzleList.Count; i < max; i++)
			{
				// Clamped to 3 so every rank stays a single digit.
				if (puzzleList[i] > 3)
				{
					puzzleList[i] = 3;
				}

				// 文字列連携
				puzzleStr += puzzleList[i].ToString();
			}

			// 保存
			Puzzle = puzzleStr;
		}
	}

	/// <summary>
	/// 指定IDから値を取得する
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetPuzzleRank(int id)
	{
		// Ids beyond the list return 0.
		if (puzzleList.Count < id)
		{
			return 0;
		}
		else
		{
			return puzzleList[id - 1];
		}
	}

	/// <summary>
	/// プレイしたパズルステージのIDの末尾を返す
	/// </summary>
	/// <returns></returns>
	public int GetLastPuzzleStage()
	{
		// Scans from the end for the last stage with a rank above 0 and returns its 1-based id.
		// For example, [3, 0, 2, 0] gives 3, and a list with no ranks gives 0.
		for(var i = puzzleList.Count-1 ; i >= 0 ; i--)
		{
			if(puzzleList[i] > 0)
			{
				return i + 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// 指定IDにランクを割り当てる
	/// </summary>
	/// <param name="id"></param>
	public bool SetPuzzleRank(int id, int rank)
	{
		// Pads with zeros, clamps to 3 and only raises the rank, returning true when it rose.
		while (puzzleList.Count < id)
		{
			puzzleList.Add(0);
		}

		if (rank > 3)
		{
			rank = 3;
		}

		// カウントアップ
		if (puzzleList[id - 1] < rank)
		{
			puzzleList[id - 1] = rank;
			// The star achievement is recomputed from the sum of every stage rank after the raise.
			SetAchieveStep(AchieveManager.AchieveType.PuzzleStar, AchieveManager.GetStep(AchieveManager.AchieveType.PuzzleStar, puzzleList.Sum()));
			return true;
		}

		// カウントアップなし
		return false;
	}

	#endregion
	#region -- PuzzleDrop ------------------

	public const string PuzzleDropKey = "SaveData.PuzzleDropKey";
	public const string PuzzleDropSeparator = "_";
	/// <summary>
	/// Holds one count per drop entry, indexed by the entry's position among drop entries whose
	/// first flag is false.
	/// </summary>
	public List<int> puzzleDropList;

	/// <summary>
	/// SaveStringデータ
	/// </summary>
	public static string PuzzleDrop
	{
		get
		{
			return PlayerPrefs.GetString(PuzzleDropKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(PuzzleDropKey, value);
		}
	}
	
	private void LoadPuzzleDropData()
	{
		puzzleDropList = new List<int>();

		// "_" joined counts. Empty pieces are skipped.
		string[] split = PuzzleDrop.Split(PuzzleDropSeparator[0]);

		for (int i = 0, max = split.Length; i < max; i++)
		{
			if (!string.IsNullOrEmpty(split[i]))
			{
				puzzleDropList.Add(int.Parse(split[i]));
			}
		}
	}

	/// <summary>
	/// puzzleDropをすべて保持
	/// </summary>
	private void SavePuzzleDropData()
	{
		if (puzzleDropList != null)
		{
			string saveStr = string.Empty;
			for (int i = 0, max = puzzleDropList.Count; i < max; i++)
			{
				if (i > 0)
				{
					saveStr += PuzzleDropSeparator;
				}

				// 文字列連携
				saveStr += puzzleDropList[i].ToString();
			}

			// 保存
			PuzzleDrop = saveStr;
		}
	}

	/// <summary>
	/// 指定IDから値を取得する
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetPuzzleDrop(int id)
	{
		// The slot is found by counting only entries with first false. For example, with [A first,
		// B, C first, D], B is slot 0 and D is slot 1. An empty or all-first drop list gives 0.
		int index = -1;
		List<MstStageDrop> targetList = MstData.PuzzleStageDropList;
		for (int i = 0, max = targetList.Count; i < max; i++)
		{
			if (targetList[i].first)
			{
				continue;
			}

			index++;
			if (targetList[i].id == id)
			{
				break;
			}
		}

		if (index == -1)
		{
			return 0;
		}

		// A slot past the saved list reads as 0.
		if (puzzleDropList.Count <= index)
		{
			return 0;
		}
		else
		{
			return puzzleDropList[index];
		}
	}

	/// <summary>
	/// Uses the same slot search as GetPuzzleDrop, pads with zeros as needed and overwrites the
	/// count. Unlike the ranks, the count may go down.
	/// </summary>
	public void SetPuzzleDrop(int id, int count)
	{
		int index = -1;
		List<MstStageDrop> targetList = MstData.PuzzleStageDropList;
		for (int i = 0, max = targetList.Count; i < max; i++)
		{
			if (targetList[i].first)
			{
				continue;
			}

			index++;
			if (targetList[i].id == id)
			{
				break;
			}
		}

		if (index == -1)
		{
			return;
		}

		while (puzzleDropList.Count <= index)
		{
			puzzleDropList.Add(0);
		}

		puzzleDropList[index] = count;
	}



	#endregion
	#region -- Dress ---------------------

	private const string DressKey = "SaveData.Dress";
	private const string DressDataSeparator = ",";
	/// <summary>
	/// Filled last by InitializeAllData. Dresses are saved as JSON under DressKey, and "," joins
	/// the server string.
	/// </summary>
	public UserDress UserDress;

	/// <summary>
	/// 保有数を衣装リストから取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetDressPossesionNum(int id)
	{
		// Counts non-relinquished copies of one dress id.
		int num = 0;
		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (UserDress.data[i].itemNo == id && UserDress.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 所持（放棄場含む）
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public bool HaveObtainedDress(int id)
	{
		// Counts relinquished copies too, so this tells whether the id was ever obtained.
		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (UserDress.data[i].itemNo == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 保有数を取得
	/// </summary>
	/// <returns></returns>
	public int GetDressPossesionNum()
	{
		int num = 0;
		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (UserDress.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// 放棄場から探し、あれば返します
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public UserDressData GetRelinquishDressData(int id)
	{
		// Moves the first relinquished copy of the id to the list end and returns it, leaving its
		// useFlag as it is.
		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (UserDress.data[i].itemNo == id && UserDress.data[i].useFlag == (int)UseFlag.Relinquish)
			{
				// あった
				UserDressData dressData = UserDress.data[i];

				// 最終に移動
				UserDress.data.RemoveAt(i);
				UserDress.data.Add(dressData);
				
				return dressData;
			}
		}
		// なかった
		return null;
	}

	/// <summary>
	/// ネコ情報から衣装を取得
	/// </summary>
	/// <param name="catNo"></param>
	/// <param name="catIdentity"></param>
	/// <returns></returns>
	public UserDressData GetDressDataFromCatData(int catNo, int catIdentity)
	{
		// Returns the first non-relinquished dress whose cat fields match, or null.
		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (UserDress.data[i].catNo == catNo && UserDress.data[i].catIdentity == catIdentity && UserDress.data[i].useFlag != (int)UseFlag.Relinquish)
			{
				return UserDress.data[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 新規追加
	/// </summary>
	/// <param name="id"></param>
	public void AddNewDress(int id)
	{
		// Ids with no master record add nothing. The new dress gets the next identity and a
		// typeSort equal to the number of current non-relinquished copies, and the save is flushed
		// at once.
		MstDress dress = MstData.GetMstDress(id);
		if (dress == null)
		{
			return;
		}
		int identity = GetDressIdentity(id);

		// ユーザーデータ
		UserDress.data.Add(new UserDressData(id, identity, (int)UseFlag.Unused, GetUserDressDataList(id).Count));
		SetAchieveStep(AchieveManager.AchieveType.DressType, AchieveManager.GetStep(AchieveManager.AchieveType.DressType, GetDressTypeNum()));
		SaveDressData(true);
	}

	/// <summary>
	/// 同じデータの次番を取得
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetDressIdentity(int id)
	{
		// Returns one more than the highest identity of the item over all entries, or 0 when there
		// is none.
		int identity = -1;
		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (UserDress.data[i].itemNo == id)
			{
				if (UserDress.data[i].identity > identity)
				{
					identity = UserDress.data[i].identity;
				}
			}
		}
		identity++;

		return identity;
	}

	/// <summary>
    /// まだ配置されていないデータがあるか
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public UserDressData GetUnusedDressData(int id)
	{
		// Returns the first Unused copy of the id in list order.
		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (UserDress.data[i].itemNo != id)
			{
				continue;
			}

			if (UserDress.data[i].useFlag == (int)UseFlag.Unused)
			{
				// 一個みつけたらよし！
				return UserDress.data[i];
			}
		}

		return null;
	}

	/// <summary>
	/// リストに含まれているか調べる
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public List<UserDressData> GetUserDressDataList(int id)
	{
		// Returns null when UserDress or its list is missing, otherwise the non-relinquished
		// copies of the id.
		List<UserDressData> returnList = new List<UserDressData>();

		if (UserDress == null || UserDress.data == null)
		{
			return null;
		}

		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			// 種類が違う
			if (UserDress.data[i].itemNo != id)
			{
				continue;
			}

			// 放棄場
			if (UserDress.data[i].useFlag == (int)UseFlag.Relinquish)
			{
				continue;
			}

			returnList.Add(UserDress.data[i]);
		}

		return returnList;
	}

	/// <summary>
	/// 衣装がいくつあるか調べる
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetDressNum(int id, UseFlag useFlag)
	{
		// Counts copies of the id whose useFlag equals the given flag.
		int returnNum = 0;

		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (UserDress.data[i].itemNo == id && UserDress.data[i].useFlag == (int)useFlag)
			{
				returnNum++;
			}
		}

		return returnNum;
	}

	/// <summary>
	/// 衣装の種類がいくつあるか調べる
	/// </summary>
	/// <returns></returns>
	public int GetDressTypeNum()
	{
		// Distinct itemNo values, relinquished ones included, for the dress type achievement.
		List<int> typeList = new List<int>();

		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			if (!typeList.Contains(UserDress.data[i].itemNo))
			{
				typeList.Add(UserDress.data[i].itemNo);
			}
		}

		return typeList.Count;
	}

	/// <summary>
	/// 衣装を放棄する
	/// </summary>
	/// <param name="userDress"></param>
	public void RelinquishDress(UserDressData userDress)
	{
		// Like RelinquishBuilding: every copy of the item gets typeSort 0 to n-1 in CompareSort
		// order, with the relinquished one set to 99999 before sorting.
		List<UserDressData> typeList = new List<UserDressData>();
		for (int i = 0, max = UserDress.data.Count; i < max; i++)
		{
			// 種類がちがう
			if (UserDress.data[i].itemNo != userDress.itemNo)
			{
				continue;
			}
			typeList.Add(UserDress.data[i]);
		}

		userDress.typeSort = 99999;

		// 放棄する衣装を末尾にする
		typeList.Sort(UserDressData.CompareSort);

		for (int i = 0, max = typeList.Count; i < max; i++)
		{
			typeList[i].typeSort = i;
		}

		userDress.Erase();
	}

	/// <summary>
	/// 文字列を取得
	/// </summary>
	/// <returns></returns>
	public string GetUserDressString()
	{
		// Joins every dress, relinquished ones included, with "," in current list order.
		string returnStr = string.Empty;

		if (UserDress == null || UserDress.data == null)
		{
			return returnStr;
		}

		List<UserDressData> list = UserDress.data;
		if (list == null || list.Count == 0)
		{
			return returnStr;
		}

		for (int i = 0, max = list.Count; i < max; i++)
		{
			if (i > 0)
			{
				returnStr += DressDataSeparator;
			}

			returnStr += list[i].ConvertToString();
		}

		return returnStr;
	}

	/// <summary>
	/// 衣装のデータをセーブ
	/// </summary>
	public void SaveDressData(bool save = false)
	{
		// Sorts with CompareSort before serializing, so the live list and the JSON share that
		// order.
		UserDress.data.Sort(UserDressData.CompareSort);
		string json = JsonUtility.ToJson(UserDress);

		SaveUserDressPrefs(json, save);
	}

	/// <summary>
	/// 衣装のデータをセーブ（保存先指定）
	/// </summary>
	public void SaveUserDressPrefs(string json, bool save = false)
	{
		// Passing true flushes PlayerPrefs at once.
		PlayerPrefs.SetString(DressKey, json);
		if (save) PlayerPrefs.Save();
	}

	/// <summary>
	/// 衣装のデータをロードする
	/// </summary>
	/// <returns>The user dress.</returns>
	public UserDress LoadUserDress()
	{
		// Never returns null. A missing key or missing list gives an empty collection.
		UserDress returnDate = null;

		//衣装のデータがなかったら初期化する.

		// 衣装データのあるなし
		if (PlayerPrefs.HasKey(DressKey))
		{
			string dressString = LoadUserDressPrefs();

			returnDate = JsonUtility.FromJson<UserDress>(dressString);
			if (returnDate.data == null)
			{
				returnDate.data = new List<UserDressData>();
			}

			return returnDate;
		}
		else
		{
			returnDate = new UserDress();
			returnDate.data = new List<UserDressData>();
			return returnDate;
		}
	}

	/// <summary>
	/// 衣装のデータをロードする(保存先指定)
	/// </summary>
	public string LoadUserDressPrefs()
	{
		return PlayerPrefs.GetString(DressKey, string.Empty);
	}

	#endregion



	#region -- Badge -----------------------

	public const string EventBadgeKey = "SaveData.EventBadgeKey";
	public const string EventBadgeSeparator = "_";
	/// <summary>
	/// イベントバッジのリスト
	/// </summary>
	public List<int> eventBadgeList;

	/// <summary>
	/// SaveStringデータ
	/// </summary>
	public static string EventBadge
	{
		get
		{
			return PlayerPrefs.GetString(EventBadgeKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(EventBadgeKey, value);
		}
	}

	/// <summary>
	/// "_" joined badge ids. Empty pieces are skipped.
	/// </summary>
	private void LoadEventBadgeData()
	{
		eventBadgeList = new List<int>();

		string[] split = EventBadge.Split(EventBadgeSeparator[0]);

		for (int i = 0, max = split.Length; i < max; i++)
		{
			if (!string.IsNullOrEmpty(split[i]))
			{
				eventBadgeList.Add(int.Parse(split[i]));
			}
		}
	}

	/// <summary>
	/// eventBadgeをすべて保持
	/// </summary>
	private void SaveEventBadgeData()
	{
		if (eventBadgeList != null)
		{
			// Written "_" joined. SendSaveData sends this stored string, not the live list.
			string saveStr = string.Empty;
			for (int i = 0, max = eventBadgeList.Count; i < max; i++)
			{
				if (i > 0)
				{
					saveStr += EventBadgeSeparator;
				}

				// 文字列連携
				saveStr += eventBadgeList[i].ToString();
			}

			// 保存
			EventBadge = saveStr;
		}
	}

	/// <summary>
	/// 指定IDのバッジを所持したことにする
	/// </summary>
	/// <param name="id"></param>
	public void AddEventBadge(int id)
	{
		// Adding an id that is already held changes nothing, so the list holds distinct ids.
		if (!eventBadgeList.Contains(id))
		{
			eventBadgeList.Add(id);
		}
	}

	#endregion

	#region -- FirstHelpFlags -----------------------

	public const string HelpKey = "SaveData.HelpKey";
	public const string HelpSeparator = "_";
	/// <summary>
	/// 確認済みの初回起動時ヘルプのリスト
	/// </summary>
	public List<int> helpList;

	/// <summary>
	/// SaveStringデータ
	/// </summary>
	public static string Help
	{
		get
		{
			return PlayerPrefs.GetString(HelpKey, string.Empty);
		}
		set
		{
			PlayerPrefs.SetString(HelpKey, value);
		}
	}

	/// <summary>
	/// "_" joined ids of help pages already shown. Empty pieces are skipped.
	/// </summary>
	private void LoadHelpData()
	{
		helpList = new List<int>();

		string[] split = Help.Split(HelpSeparator[0]);

		for (int i = 0, max = split.Length; i < max; i++)
		{
			if (!string.IsNullOrEmpty(split[i]))
			{
				helpList.Add(int.Parse(split[i]));
			}
		}
	}

	/// <summary>
	/// helpListをすべて保持
	/// </summary>
	private void SaveHelpData()
	{
		if (helpList != null)
		{
			// Written "_" joined in the order the ids were added.
			string saveStr = string.Empty;
			for (int i = 0, max = helpList.Count; i < max; i++)
			{
				if (i > 0)
				{
					saveStr += HelpSeparator;
				}

				// 文字列連携
				saveStr += helpList[i].ToString();
			}

			// 保存
			Help = saveStr;
		}
	}

	/// <summary>
	/// 未確認のヘルプか？
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public bool CheckUnreadHelp(int id)
	{
		// True until SetHelp has recorded the id.
		return !helpList.Contains(id);
	}

	/// <summary>
	/// 指定IDの情報を既読した、とする
	/// </summary>
	/// <param name="id"></param>
	public void SetHelp(int id)
	{
		// Duplicates are ignored, so each id appears once.
		if (!helpList.Contains(id))
		{
			helpList.Add(id);
		}
	}

	#endregion

    #region -- EventHelpFlags -----------------------

    public const string EventHelpKey = "SaveData.EventHelpKey";
    public const string EventHelpSeparator = "_";
    /// <summary>
    /// 確認済みの初回起動時イベントヘルプのリスト
    /// </summary>
    public List<int> eventHelpList;

    /// <summary>
    /// SaveStringデータ
    /// </summary>
    public static string EventHelp
    {
        get
        {
            return PlayerPrefs.GetString(EventHelpKey, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(EventHelpKey, value);
        }
    }

    private void LoadEventHelpData()
    {
        // Same format as helpList, kept under its own key for event help pages.
        eventHelpList = new List<int>();

        string[] split = EventHelp.Split(EventHelpSeparator[0]);

        for (int i = 0, max = split.Length; i < max; i++)
        {
            if (!string.IsNullOrEmpty(split[i]))
            {
                eventHelpList.Add(int.Parse(split[i]));
            }
        }
    }

    /// <summary>
    /// eventHelpListをすべて保持
    /// </summary>
    private void SaveEventHelpData()
    {
        if (eventHelpList != null)
        {
            // Written "_" joined in the order the ids were added.
            string saveStr = string.Empty;
            for (int i = 0, max = eventHelpList.Count; i < max; i++)
            {
                if (i > 0)
                {
                    saveStr += EventHelpSeparator;
                }

                // 文字列連携
                saveStr += eventHelpList[i].ToString();
            }

            // 保存
            EventHelp = saveStr;
        }
    }

    /// <summary>
    /// 未確認のイベントヘルプか？
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckUnreadEventHelp(int id)
    {
        // True until SetEventHelp has recorded the id.
        return !eventHelpList.Contains(id);
    }

    /// <summary>
    /// 指定IDのイベント情報を既読した、とする
    /// </summary>
    /// <param name="id"></param>
    public void SetEventHelp(int id)
    {
        // Duplicates are ignored.
        if (!eventHelpList.Contains(id))
        {
            eventHelpList.Add(id);
        }
    }


    #endregion
}
