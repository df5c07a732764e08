/*
 * Runs the boot-time loading sequence and shows its progress on a gauge and a percentage text.
 * Start downloads the character and sound-effect bundles through a Loader, then asks the server
 * for a version list. CheckVersion, CreateMstData and NextAction walk that list one entry at a
 * time. Each entry fetches fresh master data when the stored version is older, or reuses the copy
 * saved in PlayerPrefs. Each category's data goes to the loadAction entry at its id minus one, and
 * every stage replaces retryAction so that ClickRetry repeats the step that last failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;
using CF.AssetBundle;
using JALNEDOR.Json;

public class AssetLoadManager : MonoBehaviour
{
	#region Field

	/// <summary>
	/// Number of character bundles loaded at startup: Start requests chara_1 through chara_51, each
	/// with the version CatManager gives for that number.
	/// </summary>
	private const int LocalCatNum = 51;

	/// <summary>
	/// PlayerPrefs key prefixes with the VersionCategory name appended, so each category keeps its
	/// own stored version and its own cached server data.
	/// </summary>
	private const string DataVersionKeyBase = "AssetLoadManager.DataVersionKey.";
	private const string SrvDataKeyBase = "AssetLoadManager.SrvDataKey.";

	/// <summary>
	/// Sound-effect names for the first pass; each becomes a lowercase bundle name, for example
	/// TimeBomb gives se_timebomb, always requested at version 1.
	/// </summary>
	private static readonly string[] DefaultSENames = new string[]
	{
		"AnimalCatch", "AnimalRelease", "BlockClash",
		"BlockSwap", "Bomb", "BuyShop",
		"CityLevelUp", "ClearBlock", "Cry",
		"Damage", "Daruma", "EatFood",
		"EnemyExplosion", "FallFinish", "Flower",
		"GameOver", "HinderCrush", "LineRelease",
		"LockCrush", "MouseBorn", "MouseCrush",
		"Mushroom", "NewYearDoll", "Rainbow",
		"RainbowBlockCreate", "RebornLockBreak", "RebornLockReborn",
		"Rest5Touch", "RestTouchBonus", "Ribbon",
		"Seed", "SpecialBlockCreate", "SpecialMixBomb",
		"SpecialMixLine", "StageClear", "Stroke",
		"StrokeAngry", "StrokeCry", "TimeBomb",
		"TouchSound", "UseDiamond", "UseHammer",
		"WakeUp"
	};

	#endregion

	#region UI Field

	[SerializeField] Image gaugeImage;
	[SerializeField] Text gaugeText;

	#endregion

	#region Private Field

	/// <summary>
	/// Rerun by ClickRetry; each stage overwrites it, so it repeats the most recent network step.
	/// </summary>
	private Action retryAction;
	private int defaultSleepTimeOut;

	private AssetBundleManager assetBundleManager;
	private Loader loader;
	/// <summary>
	/// Per-category handlers indexed by version category id minus one; CreateMstData and ClickStart
	/// both index it that way.
	/// </summary>
	private Action<SrvData>[] loadAction;

	/// <summary>
	/// Version list from the server; currentIndex is the position in its versionList that the
	/// sequence is working on.
	/// </summary>
	private VersionJson json;
	private int currentIndex;

	/// <summary>
	/// Handle of the running UpdateProgressEffect, kept so it can be stopped before it is restarted
	/// and once master data arrives.
	/// </summary>
	private Coroutine coroutine;

	private const float progressValue = 1f;

	#endregion

	#region Window Feld

	[SerializeField] private Window failedWindow;
	[SerializeField] private Window confirmWindow;

	#endregion

	#region Unity Method

	private IEnumerator Start()
	{
		// ゲージ等の初期化.
		gaugeImage.fillAmount = 0f;
		gaugeText.text = string.Empty;

		// Screen.sleepTimeoutのデフォルトを保存して常にON（スリープしないように）.
		defaultSleepTimeOut = Screen.sleepTimeout;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// キャッシュを削除しておく.
		AssetBundleLoaderManager.RemoveAllAssetBundleLoaderFromCache();

		yield return new WaitForSeconds(0.5f);

		// Order matters: entry k receives the data for category id k + 1, so inserting or moving
		// an entry shifts every category after it.
		this.loadAction = new Action<SrvData>[]
		{
			this.LoadAssetBundle,
			LocalizationSrv.Load,
			MstData.AddSrvBuilding,
			MstData.AddSrvCat,
			MstData.AddSrvDress,
			MstData.AddSrvPuzzleCoin,
			MstData.AddSrvPuzzleDrop,
			StageData.Load,
			MstData.AddSrvCatLevel,
			MstData.AddSrvContestCoin,
			MstData.AddSrvContest,
			MstData.AddSrvEventBadge,
		};

		var paramList = new List<AssetBundleLoadParameter>();
		// Character numbers are 1-based, so i = 0 requests chara_1 and the last pass requests
		// chara_51.
		for (var i = 0; i < AssetLoadManager.LocalCatNum; i++)
		{
			// キャラ.
			paramList.Add(new AssetBundleLoadParameter(SaveData.AssetBundle + "chara_" + (i + 1).ToString(), CatManager.GetCatAssetVersion(i + 1)));
		}

		for (var i = 0; i < DefaultSENames.Length; i++)
		{
			// SE.
			paramList.Add(new AssetBundleLoadParameter(SaveData.AssetBundle + "se_" + DefaultSENames[i].ToLower(), 1));
		}

		// ローダー.
		this.loader = new Loader(paramList,
			progress =>
			{
				// プログレスの更新.
				this.SetProgress(progress);
			},
			() =>
			{
				// 読込失敗時Action.
				this.loader.Stop();
				// ClickRetry clears this flag and reruns retryAction, which at this stage restarts
				// the same first-pass loader.
				failedWindow.openFlag = true;
			},
			() =>
			{
				// 読込成功時Action.
				this.SuccessMinimumLoad();
			}
		);

		// リトライ動作の設定.
		this.retryAction = ()=>
		{
			this.loader.Start();
		};

		// 実行.
		this.retryAction.Invoke();
	}

	/// <summary>
	/// While paused, the saved sleep timeout is put back; on resume, the current value is saved
	/// again and sleeping is blocked.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			Screen.sleepTimeout = defaultSleepTimeOut;
		}
		else
		{
			defaultSleepTimeOut = Screen.sleepTimeout;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}

	#endregion

	#region Private Method

	/// <summary>
	/// リソース1回目の読み込みが完了した時.
	/// </summary>
	private void SuccessMinimumLoad()
	{
		// 全体の読み込みではないのでここでは100%にしない.

		// リトライ動作の設定.
		this.retryAction = ()=>
		{
			// バージョンチェック.
			new JsonController<VersionJson>(Url.Version("GetVersion"), this.SuccessGetVersion, () =>
			{
				// A failed version request opens the confirm window; retryAction still holds this
				// request, so ClickRetry sends it again.
				this.confirmWindow.openFlag = true;
			}, "generate_id", MainManager.User.GenerateId, "os", 0);
		};

		// 実行.
		this.retryAction.Invoke();
	}

	/// <summary>
	/// プログレスバーの値の設定.
	/// </summary>
	private void SetProgress(float progress)
	{
		// ゲージ更新.
		this.gaugeImage.fillAmount = progress;
		// The percentage is floored, so 0.999 shows 99% and only a full 1 shows 100%.
		this.gaugeText.text = Mathf.FloorToInt(progress * 100f).ToString() + "%";
	}

	/// <summary>
	/// True when any server category below LoginBonus has a newer version than the stored one; an
	/// unsaved category reads as 0, so any positive server version counts as an update. A null or
	/// empty list gives false.
	/// </summary>
	public static bool CheckUpdateVersion(List<VersionDto> serverList)
	{
		if (serverList == null ||
			serverList.Count == 0)
		{
			return false;
		}
		else
		{
			for (int i = 0, iMax = serverList.Count; i < iMax; i++)
			{
				if (serverList[i].id >= (int)VersionCategory.LoginBonus)
				{
					continue;
				}

				int version = LoadDataVersion(serverList[i].id);

				if (version < serverList[i].version)
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// バージョン取得成功.
	/// </summary>
	private void SuccessGetVersion(VersionJson json)
	{
		// An unusable version response halts the sequence and opens the confirm window, while
		// retryAction still repeats the version request.
		if (json == null ||
			json.versionList == null ||
			json.versionList.Count == 0)
		{
			this.confirmWindow.openFlag = true;
			return;
		}

		this.json = json;

		this.CheckVersion();
	}

	/// <summary>
	/// バージョン確認からのアクション.
	/// </summary>
	private void CheckVersion()
	{
		// Only a strictly older local version triggers a download; an equal or newer one uses the
		// cached data.
		int version = LoadDataVersion(this.json.versionList[this.currentIndex].id);

		// サーバーとローカルのバージョンが違ったら再読み込みする.
		if (version < this.json.versionList[this.currentIndex].version)
		{
			this.GetServerData();
		}
		else
		{
			// 同じならローカルで持っているMstを読み込む.
			this.StartCoroutine(this.CreateMstData());
		}
	}

	/// <summary>
	/// サーバーからマスターデータ取得.
	/// </summary>
	private void GetServerData()
	{
		this.retryAction = ()=>
		{
			if (this.coroutine != null)
			{
				this.StopCoroutine(this.coroutine);
				this.coroutine = null;
			}
			// The previous effect is stopped first, and the new one starts its value at 1, so each
			// try restarts the gauge from 0.
			this.coroutine = this.StartCoroutine(this.UpdateProgressEffect());

			new JsonController<MstSrvJson>(Url.Version("GetMstData"), this.SuccessGetMstData, () =>
			{
				this.confirmWindow.openFlag = true;
			}, "generate_id", MainManager.User.GenerateId, "type", this.json.versionList[this.currentIndex].id, "os", 0);
		};

		this.retryAction.Invoke();
	}

	/// <summary>
	/// Fills the gauge while waiting for the server as 1 - 1/value, with value growing by elapsed
	/// seconds: 50% after 1 s, 75% after 3 s, never reaching 100% until it is stopped.
	/// </summary>
	private IEnumerator UpdateProgressEffect()
	{
		// 何かしら値取得から完了の間にかかるのできな臭いエフェクト.
		float value = 1f;

		while (true)
		{
			value += Time.deltaTime;
			SetProgress(1f - (1f / value));
			yield return null;
		}
	}

	/// <summary>
	/// マスターデータ取得成功.
	/// </summary>
	private void SuccessGetMstData(MstSrvJson json)
	{
		// The effect loop never ends on its own, so it has to be stopped here before CreateMstData
		// resets the gauge.
		if (this.coroutine != null)
		{
			this.StopCoroutine(this.coroutine);
			this.coroutine = null;
		}

		if (json == null)
		{
			this.confirmWindow.openFlag = true;
			return;
		}

		// An empty response keeps the previous cached data, but the version below is still saved,
		// so the category counts as current next time.
		if (json.dataList.Count > 0)
		{
			var data = new SrvData();
			data.dataList = json.dataList;
			this.SaveSrvData(this.json.versionList[this.currentIndex].id, data);
		}
		this.SaveDataVersion(this.json.versionList[this.currentIndex].id, this.json.versionList[this.currentIndex].version);

		this.StartCoroutine(this.CreateMstData());
	}

	/// <summary>
	/// マスターデータ作成.
	/// </summary>
	private IEnumerator CreateMstData()
	{
		// The gauge restarts at 0 for each category, and the yield lets that frame render before
		// the handler runs.
		this.SetProgress(0);
		yield return null;

		bool isAsset = false;
		int index = this.json.versionList[this.currentIndex].id;

		var data = LoadSrvData(index);

		// Category ids are 1-based: id 1 calls loadAction[0], which Start sets to LoadAssetBundle.
		// Ids beyond the table run no handler but the sequence still advances.
		if (this.loadAction.Length > index - 1 &&
			this.loadAction[index - 1] != null)
		{
			this.loadAction[index - 1].Invoke(data);
		}

		switch ((VersionCategory)index)
		{
			case VersionCategory.Asset: isAsset = true; break;
		}

		// For the Asset category the sequence does not advance here; LoadAssetBundleComplete,
		// reached when the asset Loader finishes or when there is nothing to load, calls
		// NextAction instead.
		if (!isAsset)
		{
			this.SetProgress(1);
			yield return null;
			this.NextAction();
		}
	}

	/// <summary>
	/// 次のアクション.
	/// </summary>
	private void NextAction()
	{
		// Stops at the end of the server list or once currentIndex reaches the EventBadge value,
		// whichever comes first.
		this.currentIndex++;
		if (this.json.versionList.Count <= this.currentIndex ||
			(int)VersionCategory.EventBadge <= this.currentIndex)
		{
			this.NextScene();
		}
		else
		{
			this.CheckVersion();
		}
	}

	/// <summary>
	/// 次のシーンに移項.
	/// </summary>
	private void NextScene()
	{
		// Puts back the sleep timeout saved earlier so the device can sleep again after loading.
		Screen.sleepTimeout = defaultSleepTimeOut;
		SceneChange.FadeInOut("Title", true);
	}

	/// <summary>
	/// AssetBundle読み込み.
	/// </summary>
	private void LoadAssetBundle(SrvData data)
	{
		// データがない場合はロード無し.
		if (data == null ||
			data.dataList == null)
		{
			this.LoadAssetBundleComplete();
			return;
		}

		var list = data.dataList;

		// ローカルにあるリストをクリア.
		AssetBundleVersionList.Clear();

		// The version list was cleared just above, so an empty server list leaves
		// AssetBundleVersionList empty.
		if (list.Count > 0)
		{
			// そのほかのリソース.
			var paramList = new List<AssetBundleLoadParameter>();
			for (int i = 0, iMax = list.Count; i < iMax; i++)
			{
				// Each row splits into a bundle name prefix and an optional number spec; rows
				// without a prefix are skipped.
				var splitData = list[i].GetSplitData();

				if (splitData == null ||
					splitData.Length == 0 ||
					string.IsNullOrEmpty(splitData[0]))
				{
					continue;
				}

				// url_, 2, 4, 7_9,...
				if (splitData.Length == 1 ||
					string.IsNullOrEmpty(splitData[1]))
				{
					// With no number spec, the prefix itself is the bundle name.
					paramList.Add(new AssetBundleLoadParameter(SaveData.AssetBundle + splitData[0], list[i].version));
				}
				else
				{
					// 数値部分は範囲であれば_、列挙であれば,でスプリットする.

					string[] numbers = splitData[1].Split(',');

					if (numbers == null ||
						numbers.Length == 0)
					{
						paramList.Add(new AssetBundleLoadParameter(SaveData.AssetBundle + splitData[0], list[i].version));
					}
					else
					{
						for (int j = 0, jMax = numbers.Length; j < jMax; j++)
						{
							// Worked example: prefix chara_ with spec 2,4,7_9 gives chara_2,
							// chara_4, chara_7, chara_8 and chara_9, all at the row's version.
							var a_b = numbers[j].Split('_');

							if (a_b.Length == 1)
							{
								int value = 0;
								// Numeric parts are reformatted, so 07 becomes chara_7; a
								// non-numeric part is appended to the prefix unchanged.
								if (int.TryParse(a_b[0], out value))
								{
									paramList.Add(new AssetBundleLoadParameter(SaveData.AssetBundle + splitData[0] + value.ToString(), list[i].version));
								}
								else
								{
									paramList.Add(new AssetBundleLoadParameter(SaveData.AssetBundle + splitData[0] + a_b[0], list[i].version));
								}
							}
							else					
							{
								int a = 0;
								int b = 0;
								// Only the first two pieces form the range, so 1_3_5 loads 1
								// through 3; a reversed 9_7 is swapped to 7 through 9.
								if (int.TryParse(a_b[0], out a) &&
									int.TryParse(a_b[1], out b))
								{
									// ひっくり返ってたら修正.
									if (a > b)
									{
										var temp = a;
										a = b;
										b = temp;
									}

									for (int k = a, kMax = b; k <= kMax; k++)
									{
										paramList.Add(new AssetBundleLoadParameter(SaveData.AssetBundle + splitData[0] + k.ToString(), list[i].version));
									}
								}
								else
								{
									// If either end is not a number, each piece is loaded as its
									// own suffix, for example a_b gives prefix plus a and prefix
									// plus b.
									for (int k = 0, kMax = a_b.Length; k < kMax; k++)
									{
										paramList.Add(new AssetBundleLoadParameter(SaveData.AssetBundle + splitData[0] + a_b[k], list[i].version));
									}
								}
							}
						}
					}
				}
			}

			for (int i = 0, iMax = paramList.Count; i < iMax; i++)
			{
				// Records every requested bundle URL and version in the static list before loading
				// starts.
				AssetBundleVersionList.Add(new AssetBundleVersion(paramList[i].Url, paramList[i].Version));
			}

			// ローダー.
			this.loader = new Loader(paramList,
				progress =>
				{
					// プログレスの更新.
					this.SetProgress(progress);
				},
				() =>
				{
					// 読込失敗時Action.
					this.loader.Stop();
					// A failure in this second pass opens the confirm window, not failedWindow;
					// retry restarts this second loader.
					this.confirmWindow.openFlag = true;
				},
				() =>
				{
					// 読込成功時Action.
					this.LoadAssetBundleComplete();
				}
			);

			// リトライ動作の設定.
			this.retryAction = ()=>
			{
				this.loader.Start();
			};

			// 実行.
			this.retryAction.Invoke();
		}
		else
		{
			this.LoadAssetBundleComplete();
		}
	}

	/// <summary>
	/// リトライボタン押下.
	/// </summary>
	public void ClickRetry()
	{
		// Both windows are closed because either may be showing, depending on which stage failed.
		this.failedWindow.openFlag = false;
		this.confirmWindow.openFlag = false;

		if (this.retryAction != null)
		{
			this.retryAction.Invoke();
		}
	}

	public void ClickQuit()
	{
		Application.Quit();
	}

	/// <summary>
	/// ゲーム開始ボタン押下.
	/// </summary>
	public void ClickStart()
	{
		// Skips any remaining downloads and runs every handler from the current category onward
		// with data cached in PlayerPrefs, then leaves the scene. Example: current id 3 gives
		// index 2, so loadAction[2] onward run with the cached data for ids 3 and up.
		int index = 0;
		if (this.json != null &&
			this.json.versionList != null)
		{
			index = this.json.versionList[this.currentIndex].id;
		}

		// Assetが0か1はここに来れないはず.
		if (index <= (int)VersionCategory.Asset)
		{
			// Ids up to Asset are raised to the next id, so the loop always starts after the Asset
			// category's slot.
			index = (int)(VersionCategory.Asset + 1);
		}

		// loadActionの添字はindex - 1.
		index--;

		// 未読み込み分読み込み.
		for (int i = index, iMax = this.loadAction.Length; i < iMax; i++)
		{
			if (this.loadAction[i] != null)
			{
				var data = this.LoadSrvData(i + 1);
				this.loadAction[i].Invoke(data);
			}
		}

		this.NextScene();
	}

	/// <summary>
	/// LoadAssetBundleが完了した際に呼び出す処理.
	/// </summary>
	void LoadAssetBundleComplete()
	{
		// Forces the gauge to 100%, since the Loader may have left it below that, then advances to
		// the next category.
		this.SetProgress(1f);
		this.NextAction();
	}

	#endregion

	#region Data Method

	private void SaveDataVersion(int versionCateory, int version)
	{
		// The enum name forms the key; for example the Asset category is stored under
		// AssetLoadManager.DataVersionKey.Asset.
		PlayerPrefs.SetInt(DataVersionKeyBase + ((VersionCategory)versionCateory).ToString(), version);
	}

	private static int LoadDataVersion(int versionCateory)
	{
		// A missing key reads as 0.
		return PlayerPrefs.GetInt(DataVersionKeyBase + ((VersionCategory)versionCateory).ToString());
	}

	private void SaveSrvData(int versionCateory, SrvData data)
	{
		// Stored as JSON text so that LoadSrvData can rebuild it without a server request.
		var json = JsonUtility.ToJson(data);
		PlayerPrefs.SetString(SrvDataKeyBase + ((VersionCategory)versionCateory).ToString(), json);
	}

	private SrvData LoadSrvData(int versionCateory)
	{
		// Returns the cached data minus rows that need a newer app version; if nothing parses, it
		// returns an empty list, so handlers never receive null.
		var data = JsonUtility.FromJson<SrvData>(PlayerPrefs.GetString(SrvDataKeyBase + ((VersionCategory)versionCateory).ToString(), string.Empty));

		if (data != null)
		{
			// ここでもやる.
			if (data.dataList != null &&
				data.dataList.Count > 0)
			{
				// Walking backwards keeps RemoveAt from shifting rows that have not yet been
				// checked.
				for (int i = data.dataList.Count - 1; i >= 0; i--)
				{
					if (VersionInformation.Version < data.dataList[i].need_app_ver)
					{
						data.dataList.RemoveAt(i);
					}
				}
			}
		}
		else
		{
			data = new SrvData();
			data.dataList = new List<MstSrv>();
		}

		return data;
	}

	#endregion

	/// <summary>
	/// Filled by LoadAssetBundle with every server bundle URL and version, and public so other code
	/// can read it.
	/// </summary>
	public static List<AssetBundleVersion> AssetBundleVersionList = new List<AssetBundleVersion>();

	/// <summary>
	/// Turns AssetBundleManager events into three callbacks: progress as a 0–1 fraction, a failure
	/// action and a finish action. Start reports 0 before loading begins. finishAction fires only
	/// from OnComplete, and only when no load failed.
	/// </summary>
	public class Loader : IAssetBundleManagerEvent
	{
		private AssetBundleManager assetBundleManager;

		private Action<float> loadingAction;
		private Action finishAction;
		private Action failedAction;

		/// <param name="paramList"></param>
		/// <param name="loadingAction">読み込み中（argumentは進捗率<0.0-1.0>）</param>
		/// <param name="failedAction">読み込み失敗時Action.</param>
		/// <param name="finishAction">読み込み成功時Action.</param>
		public Loader(List<AssetBundleLoadParameter> paramList, Action<float> loadingAction, Action failedAction, Action finishAction)
		{
			this.assetBundleManager = new AssetBundleManager(this, paramList.ToArray());

			this.loadingAction = loadingAction;
			this.failedAction = failedAction;
			this.finishAction = finishAction;
		}

		/// <summary>
		/// ローダー開始.
		/// </summary>
		public void Start()
		{
			this.UpdateLoadingAction(0, this.assetBundleManager.CountMax);

			this.assetBundleManager.Start(false);
		}

		/// <summary>
		/// ローダー停止.
		/// </summary>
		public void Stop()
		{
			this.assetBundleManager.Stop();
		}

		#region IAssetBundleManagerEvent

		/// <summary>
		/// AssetBundle読込中
		/// </summary>
		/// <param name="success">成功数</param>
		/// <param name="failure">失敗数</param>
		/// <param name="current">現在数</param>
		/// <param name="all">全数</param>
		/// <param name="progress">進捗率 0.0~1.0</param>
		/// <param name="time">経過時間</param>
		public void OnLoadProgress(int success, int failure, int current, int all, float progress, float time)
		{
			this.UpdateLoadingAction(current, all);
		}

		/// <summary>
		/// AssetBundle読込成功
		/// </summary>
		/// <param name="assetBundleLoader">AssetBundle読込成功時に返される各AssetBundleの情報</param>
		/// <param name="success">成功数</param>
		/// <param name="failure">失敗数</param>
		/// <param name="current">現在数</param>
		/// <param name="all">全数</param>
		/// <param name="progress">進捗率 0.0~1.0</param>
		/// <param name="time">経過時間</param>
		public void OnLoadSuccess(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time)
		{
			// Each successful bundle is routed by CheckInitializeAsset as soon as it arrives,
			// before the whole batch completes.
			this.UpdateLoadingAction(current, all);

			this.CheckInitializeAsset(assetBundleLoader);
		}

		/// <summary>
		/// AssetBundle読込失敗
		/// </summary>
		/// <param name="assetBundleLoader">AssetBundle読込失敗時に返される各AssetBundleの情報</param>
		/// <param name="success">成功数</param>
		/// <param name="failure">失敗数</param>
		/// <param name="current">現在数</param>
		/// <param name="all">全数</param>
		/// <param name="progress">進捗率 0.0~1.0</param>
		/// <param name="time">経過時間</param>
		public void OnLoadFailure(AssetBundleLoader assetBundleLoader, int success, int failure, int current, int all, float progress, float time)
		{
			// 失敗時Actionの発火.
			if (this.failedAction != null)
			{
				// Fires on every OnLoadFailure call; both loaders built in this class respond by
				// stopping and opening a window.
				this.failedAction.Invoke();
			}
		}

		/// <summary>
		/// AssetBundle全て読込完了
		/// </summary>
		/// <param name="success">成功数</param>
		/// <param name="failure">失敗数</param>
		/// <param name="current">現在数</param>
		/// <param name="all">全数</param>
		/// <param name="progress">進捗率 0.0~1.0</param>
		/// <param name="time">経過時間</param>
		public void OnComplete(List<AssetBundleLoader> assetBundleLoaderList, int success, int failure, int current, int all, float progress, float time)
		{
			// 失敗していたらその時点で終了しているのでここでfailureチェックしなくてもいい気がするが、していいかもしれない.
			if (failure > 0)
			{
				// Failures were already reported through OnLoadFailure, so finishAction stays
				// silent for this batch.
				return;
			}

			this.UpdateLoadingAction(current, all);

			// 成功時Actionの発火.
			if (this.finishAction != null)
			{
				this.finishAction.Invoke();
			}
		}

		/// <summary>
		/// AssetBundleからAsset読込完了
		/// </summary>
		/// <param name="assetLoader">Asset読込成功時に返される各Assetの情報</param>
		public void OnLoadAsset(AssetLoader assetLoader)
		{
		}

		#endregion
		#region Private Method

		private void UpdateLoadingAction(int current, int all)
		{
			if (this.loadingAction != null)
			{
				// Example: current 30 of all 120 reports 0.25.
				this.loadingAction.Invoke((float)current / (float)all);
			}
		}

		// AssetをInitializeしておく必要があるもの.
		// ※GameObject(prefab)はそのまま使える.初期化の必要はない.
		private void CheckInitializeAsset(AssetBundleLoader assetBundleLoader)
		{
			// Names are tested in this order, so a name containing se_ is treated as sound even if
			// it also contains atlas.
			if (assetBundleLoader == null ||
				assetBundleLoader.AssetBundle == null)
			{
				return;
			}

			if (assetBundleLoader.AssetBundle.name.Contains("se_"))
			{
				// 指定位置「以前」が削除されるので、削除前に長さを手動取得して指定しておく.
				string name = assetBundleLoader.AssetBundle.name.Substring(3);
				var clip = assetBundleLoader.AssetBundle.LoadAsset<AudioClip>(name);

				SoundManager.AddSe(clip);
			}
			else if (assetBundleLoader.AssetBundle.name.Contains("atlas"))
			{
				var atlas = assetBundleLoader.AssetBundle.LoadAsset<UnityEngine.U2D.SpriteAtlas>(assetBundleLoader.AssetBundle.name);
				SpriteAtlasHolder.Instance.AddSrvAtlas(atlas);
			}
			else if (assetBundleLoader.AssetBundle.name.Contains("colorcontainer"))
			{
				// Makes this bundle's ColorContainer the static instance that
				// ColorContainer.GetColor reads.
				ColorContainer.Initialize(assetBundleLoader.AssetBundle.LoadAsset<ColorContainer>(assetBundleLoader.AssetBundle.name));
			}
			else
			{
				// Bundles that need no setup are dropped from the loader cache; the three branches
				// above keep theirs.
				AssetBundleLoaderManager.RemoveAssetBundleLoaderFromCache(assetBundleLoader.Url);
			}
		}

		#endregion
	}
}
