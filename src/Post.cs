/*
 * Holds the string keys, version numbers and category values used to build posted data, plus two
 * helpers that make numbered state keys. Most members are compile-time constants, so callers share
 * one fixed set of names. The only value that can change at runtime is PuzzleVerCode.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// 投稿データ処理クラス
/// </summary>
public static class Post {

	/// <summary>
	/// Being const, this number is copied into each calling assembly when it is compiled, so
	/// changing it needs those callers rebuilt.
	/// </summary>
	public const int AppVerCode = 23;

	public const int ContestVerCode = 1;

	/// <summary>
	/// Unlike the two version codes above, this one is a mutable static field, so any code can
	/// overwrite it while the app runs and every later reader sees the new value.
	/// </summary>
	public static int PuzzleVerCode = 1;

    public const string UNITY_DEVICE_ID = "cat123";
	public const string UNITY_COUNTRY = "jp";

	/// <summary>
	/// Each constant from here on is a key name sent alongside its value; keys must match exactly
	/// what the receiving side expects, so renaming a string changes the data that is posted.
	/// </summary>
	public const string GenerateId = "generate_id";
	public const string AppVer = "app_ver";
	public const string Score = "score";
	public const string UserName = "name";
	public const string Country = "country";
	public const string IntData = "int_data";
	public const string StringData = "string_data";
	public const string Achieve = "achieve";
	public const string Coin = "coin";
	public const string Diamond = "diamond";
	public const string PadPoint = "pad_point";
	public const string PuzzleStar = "puzzle_star";
	public const string MainTutorial = "main_tutorial";
	public const string StudioTutorial = "studio_tutorial";
	public const string ContestTutorial = "contest_tutorial";
	public const string CatNo = "cat_no";
	public const string CatSize = "cat_size";
	public const string CatExp = "cat_exp";
	public const string CatDress = "cat_dress";
	public const string BadgeAll = "badge_all";
	public const string BadgeSelect = "badge_select";
	public const string EventBadge = "event_badge";
	public const string Comment = "comment";
	public const string UserId = "user_id";
	public const string SearchCode = "search_code";
	public const string OS = "os";
	public const string Category = "category";
	public const string TotalLogin = "total_login";
	public const string TotalCatLevel = "total_cat_level";
	public const string Dress = "dress";
	public const string Help = "help";
	public const string EventHelp = "event_help";
	public const string Type = "type";
	public const string Id = "id";

	public const string News = "news";
	public const string Present = "present";

	public const string Toy = "toy";
	public const string Furniture = "furniture";
	public const string Interior = "interior";
	public const string Cat = "cat";
	public const string Puzzle = "puzzle";
	public const string PuzzleDrop = "puzzle_drop";
	public const string Contest = "contest";

	//puzzle用の値
	public const string MstId = "mst_id";
	public const string ClearFlag = "clear_flag";

	public const string StageId = "stage_id";

	public const string ItemCategory = "item_category";
	public const string ItemId = "item_id";
	public const string Volume = "volume";

	public const string Currency = "currency";
	public const string Price = "price";

	public const string BeforeUse = "before_use";

	public const string GroupId = "group_id";
	public const string Step = "step";

	public const string Cycle = "cycle";

	public const string ObtainData = "obtain_data";

	//イベント用
	public const string EventId = "event_id";
	public const string EventStageId = "event_stage_id";

	//ハートリジュール用
	public const string Heart = "heart";
	public const string BuyBoost = "buy_boost";

	//contest_rankパラメーター
	public const string Rank = "rank";

	//return_historyパラメータ
	public const string RewardId = "reward_id";
	public const string DataId = "data_id";

	public const string SaleId = "sale_id";
	public const string OpenCount = "open_count";

	//カテゴリパラメーター
	public const string IOSPost = "iOS";
	public const int IOS = 0;

	/// <summary>
	/// The "D2" format pads to at least two digits without cutting longer numbers: 5 gives
	/// "user_state05", 12 gives "user_state12", 123 gives "user_state123", and -3 gives
	/// "user_state-03".
	/// </summary>
	public static string UserState(int id) {
		return "user_state" + id.ToString("D2");
	}

	/// <summary>
	/// Uses the same zero padding as UserState, so 7 gives "state07".
	/// </summary>
	public static string State(int id) {
		return "state" + id.ToString("D2");
	}
 }
