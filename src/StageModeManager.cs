/*
 * Runs one stage of the block puzzle. It loads the stage's move limit, time limit, score
 * thresholds and per-color targets from WorldManager stage data, then each frame refreshes mission
 * icons, item buttons, the star gauge and the timer, and decides between clear and game over. Both
 * endings set resultFlag and drive blockManager through stopFlag, swapEndFlag and ResultAction,
 * and the item, menu and window paths check resultFlag before acting. A clear can hand in flowers,
 * then shows the cat and logo display, runs cat rounds that spend leftover moves, adds a per-move
 * score bonus and opens the result window. A game over shows the time-up sprite and opens the
 * continue window, where Continue restores play. Most multi-step sequences advance through iTween
 * "oncomplete" callbacks named by string on this GameObject, so those method names must stay as
 * they are.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JALNEDOR;
using JALNEDOR.Json;

/// <summary>
/// Stage-mode subclass of GameManager; blockManager, score, timeGauge, resultWindow, menuWindow,
/// headerStageText and resultFlag used below are not declared here and come from the base class.
/// </summary>
public class StageModeManager : GameManager
{
	/// <summary>
	/// Scratch vector reused by UpdateMissionLayout when repositioning mission icons.
	/// </summary>
	private Vector3 vecTemp;

	/// <summary>
	/// Static, so it keeps its value across reloads of the stage scene; Retry, RetryCity,
	/// RetrySameStage and StageBack clear it.
	/// </summary>
	static bool firstClearFlag = false;

	public MissionWindow missionWindow;
	public Tutorial tutorial;

	// ゲームの状態関係.
	int stageNo;

	// PSID.
	public static string Psid = null;

	// 制作者名
	public static string ProducerName = null;

	/// <summary>
	/// Static flag read by ClearPlusChancePoint to skip the heart reward; Start resets it to false
	/// for every new stage scene.
	/// </summary>
	static bool CurrentStageFreePlay = false;

	//--------------------
	// Tutorial.
	[SerializeField]
	MainTutorial mainTutorial;

	//--------------------
	// 移動回数関係.

	// 消化した移動回数を画面に表示する用(メインタイマー)
	public UnityEngine.UI.Text restTouchText;

	// 仕様された移動回数.
	public int restTouchTotal = 0;

	// 残り移動回数の初期化.
	public bool restTouchInit;

	// 残り移動回数の追加分(足す予定).
	public int restTouchPlus = 0;

	// 残り移動可能回数.
	public const int RestTouchPlus = 3;

	//--------------------

	// 残り移動回数の値.
	public int restTouchValue = 0;

	/// <summary>
	/// Moves left at the instant CheckClear succeeds; kept apart because the clear sequence later
	/// spends restTouch down to 0, and OpenClear reports this snapshot instead.
	/// </summary>
	public int restTouchClear = 0;

	//--------------------

	// 時間(秒).
	float playTime = 0;

	// 操作開始フラグ.
	bool timeSwapStart = false;

	//--------------------

	// 星の個数.
	int starTotal = 0;

	// スコア取得時の星の個数(シーン破棄で数が変わる分の対策).
	int prevStarTotal = 0;

	//--------------------

	// 花.
	bool clearFlowerAnimeFlag;

	/// <summary>
	/// Set when the flower sequence starts and checked by UpdateRestTouch, so swaps are not
	/// re-enabled while flowers fly to the box.
	/// </summary>
	bool clearFlowerAnimeActive;

	/// <summary>
	/// Flowers still to hand in; the sequence always works on index 0 and removes it once its move
	/// tween ends.
	/// </summary>
	List<Block> flowerList = new List<Block>();

	// コンストタント.
	private const float FlowerMoveTime = 0.75f;

	private const float FlowerScaleTime = 0.35f;

	private const float FlowerScale = 1f;

	private const string FlowerBoxNonName = "flower_box_1";

	private const string FlowerBoxFullName = "flower_box_2";

	public const string ColorFlowerBoxFullName = "flower_box_3";

	public bool ColorFlower = false;

	[SerializeField]
	GameObject flowerBox;

	[SerializeField]
	ParticleSystem flowerBoxParticle;

	// 花関係演出終了.
	//--------------------

	// クリア演出の終了.
	bool clearAnimeFlag;

	// ロゴとクリアお知らせ演出.
	bool clearLogoAnimeFlag;

	/// <summary>
	/// Hold time after the cat clear logo finishes growing; CatClearLogoTweenEnd sets it and
	/// UpdateClear counts it down.
	/// </summary>
	float clearLogoAnimeTimer;
	/// <summary>
	/// Used both as that hold time (0.8 s with cats shown, 0.8 × 0.25 = 0.2 s without) and as the
	/// tween time in SetClearLogo.
	/// </summary>
	float ClearLogoAnimeTime = 0.8f;

	/// <summary>
	/// Per clear round, the cat targets up to this many blocks, and CheckSpecialBlock makes up to
	/// this many SetSpecialBlock attempts.
	/// </summary>
	private const int SpecialCreateNum = 2;

	/// <summary>
	/// Cat rounds left in the clear sequence; each finished round costs one move and one unit here,
	/// and SetExplosionAnime picks the cat's next motion from the new value.
	/// </summary>
	int explosionNum = 3;

	public GameObject catObject;

	public GameObject catClearLogo;

	public CatManager catIcon;

	public GameObject clearCatObject;

	/// <summary>
	/// Cat icons shown with the clear logo, filled in index order from the user's cats whose
	/// useFlag is not -2.
	/// </summary>
	public List<CatManager> clearCatIconList = new List<CatManager>();

	/// <summary>
	/// Blocks the cat has been sent to; CheckSpecialBlock calls ReleaseTweenStart on every entry
	/// once the cat's eat motion ends.
	/// </summary>
	List<Block> targetBlock = new List<Block>();
	/// <summary>
	/// Candidates from GetNotExplosionSpecialBlock; each pick is removed, so one round never
	/// targets the same block twice.
	/// </summary>
	List<Block> blockList = new List<Block>();

	/// <summary>
	/// One-shot guard shared by SetClearLogo and SetCatClearLogo: whichever runs first blocks the
	/// other for the rest of the scene.
	/// </summary>
	bool clearLogoFlag;

	/// <summary>
	/// True from the moment the cat is sent toward its targets until CheckCatEatEnd reports its
	/// motion has finished.
	/// </summary>
	bool catEat;
	/// <summary>
	/// Set once any clear cat icon is initialised; it adds a 0.4 s delay to the logo tween and
	/// chooses the longer hold time.
	/// </summary>
	bool catExist;

	Color halfAlpha = new Color(1f, 1f, 1f, 0.5f);

	public GameObject footerItem;
	public GameObject footerBackground;

	static System.Action<JsonBase> ws;

	/// <summary>
	/// Stage numbers are 1-based and stage data rows are read at number - 1, so a non-positive
	/// number is replaced with 1 and written back, keeping the later reads in InitRestTouch and
	/// InitMission on a valid row.
	/// </summary>
	void Awake()
	{
		stageNo = WorldManager.GetStageNumber();

		if (stageNo <= 0)
		{
			WorldManager.SetStageNumber(1);
			stageNo = 1;
		}

		// The tutorial component is optional; when the tutorial is active its phase moves to
		// StartPuzzle as the stage opens.
		if (mainTutorial != null)
		{
			mainTutorial.Initialize();

			if (MainTutorial.IsTutorial)
				MainTutorial.SetData(MainTutorial.Phase.StartPuzzle);
		}
	}

	/// <summary>
	/// Init order matters: InitRestTouch sets scoreStar1..3 and caches the default scales that
	/// later animations return to, and InitStarGauge divides by those thresholds, so it must run
	/// after InitRestTouch. The mission window opens only after every counter and icon is set up.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		InitRestTouch();
		InitResult();
		InitHammer();
		InitColorHammer();
		InitMission();
		InitStarGauge();
		InitAd();

		missionWindow.Open();

		if (tutorial != null)
			tutorial.Init();

		InitDebug();

		CurrentStageFreePlay = false;
	}

	/// <summary>
	/// A positive DispStageNo overrides the header number once and is reset to -1, so the next load
	/// falls back to the stored stage number. Example: DispStageNo 12 with stored stage 3 shows
	/// "12" this time and "3" the next.
	/// </summary>
	protected override void InitWindow()
	{
		if (DispStageNo > 0)
		{
			headerStageText.text = DispStageNo.ToString();
			DispStageNo = -1;
		}
		else
		{
			headerStageText.text = WorldManager.GetStageNumber().ToString();
		}
	}

	/// <summary>
	/// Runs each frame after the base update. UpdateTimer comes first, so a clear or game over it
	/// starts is already visible to UpdateRestTouch and UpdateClear in the same frame.
	/// </summary>
	void Update()
	{
		base.Update();

		UpdateTimer();
		UpdateMission();
		UpdateContinue();
		UpdateHammer();
		UpdateColorHammer();
		UpdateRestTouch();
		UpdateClear();
		UpdateClearFlower();
		UpdateStarGauge();
		UpdateShuffle();
	}

	// 残り移動回数(表示も更新).
	public int restTouch
	{
		get { return (restTouchValue); }
		// The setter also refreshes the on-screen counter; in stages with no move limit
		// (restTouchTotal 0) the label always reads "0" while the value is still tracked.
		set
		{
			restTouchValue = value;

			if (restTouchTotal > 0)
				restTouchText.text = restTouchValue.ToString();
			else
				restTouchText.text = "0";
		}
	}

	/// <summary>
	/// Reads the stage data row for the current stage (number - 1); every value goes through
	/// int.Parse, which throws on a non-numeric field. It also configures the time gauge and caches
	/// the default scales of the score label, time-up sprite and game-over sprite that the bounce
	/// animations return to.
	/// </summary>
	void InitRestTouch()
	{
		// No stage row to read: the move counter stays 0 and everything below, including
		// thresholds and the timer, is skipped.
		if (WorldManager.GetStageNumber() <= 0)
		{
			restTouchTotal = 0;
			restTouch = 0;
			return;
		}

		restTouchTotal = int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.TouchTotal));
		restTouch = restTouchTotal;

		// Bonus moves apply only to limited stages. Example: TouchTotal 20 with restTouchPlus 3
		// starts the counter at 23 while restTouchTotal stays 20.
		if (restTouchTotal > 0 && restTouchPlus > 0)
			restTouch += restTouchPlus;

		restTouchInit = true;

		// スコアの目標.
		scoreStar1 = int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.ScoreTotal));
		// The thresholds are read one column apart: scoreStar1 from ScoreTotal, scoreStar2 from
		// Star1, scoreStar3 from Star2; OpenClear awards stars against the same Star1 and Star2
		// columns.
		scoreStar2 = int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.Star1));
		scoreStar3 = int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.Star2));

		// 制限時間.
		timeGauge.speed = 1f;
		timeGauge.maxTime = int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.TimeTotal));
		timeGauge.Init();
		timeGauge.stageModeManager = this;
		// A maxTime of 0 marks a stage without a time limit; the gauge is hidden, and every timer
		// check below tests 0 < maxTime first.
		timeGauge.gameObject.SetActive(0 < timeGauge.maxTime);

		defaultScale = plusScoreLabel.transform.localScale;
		turnEndSpriteDefaultScale = turnEndSprite.transform.localScale;
		gameOverSpriteDefaultScale = gameOverSprite.transform.localScale;
	}

	/// <summary>
	/// Re-enables swapping every frame while moves remain and no clear sequence is running, so a
	/// swapEndFlag set to true elsewhere is overwritten on the next frame unless moves are at 0 or
	/// a clear animation is active.
	/// </summary>
	void UpdateRestTouch()
	{
		if (restTouch > 0 && !clearAnimeFlag && !clearFlowerAnimeActive)
			blockManager.swapEndFlag = false;
	}

	/// <summary>
	/// A move is counted only while Time.timeScale is above 0.9, so a swap made under a paused or
	/// slowed time scale costs nothing; timeSwapStart is set either way, which lets UpdateTimer
	/// start the clock on the first move.
	/// </summary>
	void RestTouchDecrement()
	{
		if (Time.timeScale > 0.9f)
		{
			restTouch--;

			// The five-moves warning fires when a decrement lands exactly on 5; reaching 0 ends
			// swapping in limited stages.
			if (restTouch == 5)
				blockManager.SetMoves5Left();

			if (restTouch <= 0 && restTouchTotal > 0)
				blockManager.swapEndFlag = true;
		}

		timeSwapStart = true;
	}

	/// <summary>
	/// Subtracts a damage amount given as a numeric string (int.Parse throws otherwise). The
	/// warning check runs before the clamp: from 7, damage "2" lands on 5 and warns; from 2, damage
	/// "4" gives -2, which is then clamped to 0.
	/// </summary>
	void RestTouchDamage(string damage)
	{
		restTouch -= int.Parse(damage);

		if (restTouch == 5)
			blockManager.SetMoves5Left();

		if (restTouch < 0)
			restTouch = 0;
	}

	/// <summary>
	/// Ignored while the clear sequence or a result is showing; opening the menu also calls Stop.
	/// </summary>
	public void OpenMenuWindow()
	{
		if (clearAnimeFlag || resultFlag)
			return;

		menuWindow.Open();
		Stop();
	}

	/// <summary>
	/// The time gauge stays stopped until the first counted move sets timeSwapStart, and resumes
	/// whenever the board is not stopped and no result is up. playTime grows every frame and is
	/// reported in whole seconds when the stage is cleared.
	/// </summary>
	void UpdateTimer()
	{
		if (0 < timeGauge.maxTime && !resultFlag && timeGauge.stop && !blockManager.stopFlag && timeSwapStart)
			timeGauge.stop = false;

		playTime += Time.deltaTime;

		// When time runs out, CheckClear is tried first; the game-over check runs only if the
		// clear conditions fail. CheckClearTouchAndScore waits for time-up in timed stages, so
		// this call is one place where a timed stage can clear.
		if (!resultFlag && 0 < timeGauge.maxTime && timeGauge.restTime <= 0f && !CheckClear())
			CheckGameOverCommon();
	}

	/// <summary>
	/// Picks a random cat for the in-play icon from save entries whose useFlag is not -2; at least
	/// one such entry must exist, since the index is drawn from 0 to count - 1. Random.Range(0, 2)
	/// returns 0 or 1, so the icon's x is mirrored to the other side half the time.
	/// </summary>
	void InitResult()
	{
		continueWindow.openFlag = false;

		List<UserCatData> dataList = new List<UserCatData>();
		for (int i = 0, ie = SaveData.Instance.UserCat.data.Count; i < ie; i++)
		{
			if (SaveData.Instance.UserCat.data[i].useFlag != -2)
				dataList.Add(SaveData.Instance.UserCat.data[i]);
		}

		catIcon.Initialize(dataList[Random.Range(0, dataList.Count)]);

		// 左右ランダム配置.
		if (Random.Range(0, 2) == 1)
		{
			Vector3 pos = catIcon.transform.localPosition;
			pos.x = -pos.x;
			catIcon.transform.localPosition = pos;
		}

		catIcon.nonWall = true;
		catIcon.SetDefaultScale();

		// With explosionNum still 3, this sets the cat's follow-up motion to Eat before play
		// starts.
		SetExplosionAnime();

		catIcon.CatMotion[8].motionTime = 0.8f;
		catIcon.CatMotion[7].motionTime = 0.8f;

		catObject.SetActive(false);
		clearCatObject.SetActive(false);
	}

	/// <summary>
	/// Clear needs no active mission icons (the score target included, since UpdateMission keeps
	/// restScoreRoot in missionList until it is reached), flowers and loop plates either absent or
	/// CheckFree(false) passing, no color missions, and in timed stages the time used up.
	/// resultWindow.isOpenResult and resultFlag keep it from firing twice.
	/// </summary>
	bool CheckClear()
	{
		if (missionList.Count == 0
			&& (blockManager.flowerNeed <= 0 || blockManager.CheckFree(false))
			&& (!blockManager.loopPlateExist || blockManager.CheckFree(false))
			&& colorMissionList.Count == 0
			&& CheckClearTouchAndScore()
			&& !resultWindow.isOpenResult
			&& !resultFlag)
		{
			blockManager.stopFlag = true;
			timeGauge.stop = true;
			restTouchClear = restTouch;

			// Flower stages first hand in every flower; that sequence ends in CatOrNormalAnime
			// itself once flowerList is empty.
			if (blockManager.flowerNeed > 0)
				FlowerAnimation();
			else
				CatOrNormalAnime();

			// resultFlag is set after the animation is chosen; from here the item buttons, the
			// menu and the game-over checks refuse to act.
			resultFlag = true;
			blockManager.ResultAction(resultFlag);

			return true;
		}

		return false;
	}

	void CatOrNormalAnime()
	{
		CatAnimation();
	}

	/// <summary>
	/// Only the timer is checked here: stages without a time limit pass at once, and timed stages
	/// pass only once restTime reaches 0.
	/// </summary>
	bool CheckClearTouchAndScore()
	{
		// 制限時間があるステージは時間切れまで待つ.
		if (0 < timeGauge.maxTime)
			return (timeGauge.restTime <= 0f);

		return true;
	}

	/// <summary>
	/// Swaps are blocked but the board keeps running (stopFlag false) while flowers leave it. The
	/// sequence begins on the next UpdateClearFlower, which needs both clearFlowerAnimeFlag and the
	/// resultFlag that CheckClear sets right after this call.
	/// </summary>
	void FlowerAnimation()
	{
		clearFlowerAnimeFlag = true;
		clearFlowerAnimeActive = true;

		blockManager.swapEndFlag = true;
		blockManager.stopFlag = false;

		flowerList = blockManager.GetFlowerBlock();
	}

	/// <summary>
	/// Handles one flower per arming: the flag is dropped here and FlowerScaleEnd raises it again
	/// once that flower has shrunk away, so flowers go to the box one after another.
	/// </summary>
	void UpdateClearFlower()
	{
		if (!resultFlag || !clearFlowerAnimeFlag)
			return;

		clearFlowerAnimeFlag = false;

		CheckFlowerBlock();
	}

	/// <summary>
	/// The flower is drawn above the board (sortingOrder 30) with its effects hidden, and its
	/// moveObject is tweened in local space by the box position minus the flower position over 0.75
	/// s. An empty list ends the flower phase and starts the cat display.
	/// </summary>
	void CheckFlowerBlock()
	{
		if (flowerList != null && flowerList.Count > 0)
		{
			Block flower = flowerList[0];

			flower.sprite.sortingOrder = 30;
			flower.bonusParticle.gameObject.SetActive(false);
			flower.background.gameObject.SetActive(false);

			iTween.MoveTo(flower.moveObject, iTween.Hash
			(
				"x", flowerBox.transform.localPosition.x - flower.transform.localPosition.x,
				"y", flowerBox.transform.localPosition.y - flower.transform.localPosition.y,
				"islocal", true,
				"time", FlowerMoveTime,
				"easetype", iTween.EaseType.easeInBack,
				"oncompletetarget", this.gameObject,
				"oncomplete", "FlowerMoveEnd"
			));

			iTween.ScaleTo(flower.moveObject, iTween.Hash
			(
				"scale", flower.moveObject.transform.localScale * FlowerScale,
				"islocal", true,
				"time", FlowerMoveTime,
				"easetype", iTween.EaseType.easeOutBounce
			));

			// 花の箱を画面外から出す.
			if (!flowerBox.activeSelf)
			{
				// First flower only: the box is shifted 200 units left, shown, then slid back to
				// its original x over 0.375 s.
				float offset = 200f;

				flowerBox.transform.localPosition += Vector3.left * offset;
				flowerBox.SetActive(true);

				iTween.MoveTo(flowerBox, iTween.Hash
				(
					"x", flowerBox.transform.localPosition.x + offset,
					"islocal", true,
					"time", FlowerMoveTime * 0.5f,
					"easetype", iTween.EaseType.easeOutBack
				));
			}
		}
		else
		{
			CatOrNormalAnime();
		}
	}

	/// <summary>
	/// Shrinks and spins the head flower over 0.35 s, then removes it from the list; the tweens
	/// must be created before RemoveAt because they address flowerList[0].
	/// </summary>
	void FlowerMoveEnd()
	{
		iTween.ScaleTo(flowerList[0].moveObject, iTween.Hash
		(
			"scale", Vector3.zero,
			"islocal", true,
			"time", FlowerScaleTime,
			"easetype", iTween.EaseType.easeInBack,
			"oncompletetarget", this.gameObject,
			"oncomplete", "FlowerScaleEnd"
		));

		iTween.RotateTo(flowerList[0].moveObject, iTween.Hash
		(
			"z", 360f,
			"islocal", true,
			"time", FlowerScaleTime,
			"easetype", iTween.EaseType.linear
		));

		flowerList.RemoveAt(0);
	}

	/// <summary>
	/// Re-arms UpdateClearFlower for the next flower. Stop then Play restarts the box particle from
	/// its start even if the previous burst is still playing.
	/// </summary>
	void FlowerScaleEnd()
	{
		clearFlowerAnimeFlag = true;

		flowerBoxParticle.Stop();
		flowerBoxParticle.Play();
	}

	/// <summary>
	/// Sets the same board state as the flower path; clearAnimeFlag hands control to
	/// CheckSpecialBlock once the logo phase ends. The in-play cat icon is hidden until
	/// CatClearLogoTweenEnd shows it again.
	/// </summary>
	void CatAnimation()
	{
		blockManager.swapEndFlag = true;
		blockManager.stopFlag = false;

		clearAnimeFlag = true;

		catIcon.gameObject.SetActive(false);

		SetCatClearLogo();
	}

	/// <summary>
	/// Logo phase first: catObject appears only once CheckFree(true) passes, then the hold timer
	/// runs. The timer is 0 until CatClearLogoTweenEnd sets it, so nothing ends before the logo has
	/// grown. After the hold the clear cats are hidden, and CheckSpecialBlock runs every frame.
	/// </summary>
	void UpdateClear()
	{
		if (!resultFlag)
			return;

		if (clearLogoAnimeFlag)
		{
			if (!catObject.activeSelf)
			{
				if (blockManager.CheckFree(true))
					catObject.SetActive(true);
			}
			else if (clearLogoAnimeTimer > 0f)
			{
				clearLogoAnimeTimer -= Time.deltaTime;

				if (clearLogoAnimeTimer <= 0f)
				{
					clearLogoAnimeFlag = false;
					clearCatObject.SetActive(false);
				}
			}
		}
		else if (clearAnimeFlag)
		{
			CheckSpecialBlock();
		}
	}

	/// <summary>
	/// Halves the logo scale, then bounces it to 2.5 times that, so it ends at 1.25 times its
	/// starting scale: 1 → 0.5 → 1.25. The completion callback hides it.
	/// </summary>
	void SetClearLogo()
	{
		// 1回だけ.
		if (!clearLogoFlag)
		{
			clearLogoFlag = true;

			catClearLogo.gameObject.SetActive(true);

			catClearLogo.transform.localScale = catClearLogo.transform.localScale * 0.5f;

			iTween.ScaleTo(catClearLogo.gameObject, iTween.Hash
			(
				"x", catClearLogo.transform.localScale.x * 2.5f,
				"y", catClearLogo.transform.localScale.y * 2.5f,
				"islocal", true,
				"time", ClearLogoAnimeTime,
				"easetype", iTween.EaseType.easeOutBounce,
				"oncompletetarget", this.gameObject,
				"oncomplete", "ClearLogoTweenEnd"
			));
		}
	}

	void ClearLogoTweenEnd()
	{
		catClearLogo.gameObject.SetActive(false);
	}

	/// <summary>
	/// When positive, PlusScoreAnimation converts moves one at a time and decrements this each
	/// step; at 0, all remaining moves are converted in one step.
	/// </summary>
	int plusNum;
	/// <summary>
	/// Score added per leftover move in PlusScoreAnimation.
	/// </summary>
	const int PlusPoint = 3000;

	/// <summary>
	/// Shows up to clearCatIconList.Count of the user's cats, in save order, each staggered by 0.1
	/// s per index: its sprite bounces from scale 0 to 1 and the icon slides out from the local
	/// origin. The logo then grows from 0 to 100 over 0.8 s, delayed 0.4 s when any cat was shown.
	/// </summary>
	void SetCatClearLogo()
	{
		// 1回だけ.
		if (!clearLogoFlag)
		{
			clearLogoFlag = true;

			clearLogoAnimeFlag = true;

			clearCatObject.SetActive(true);
			catClearLogo.gameObject.SetActive(true);

			List<UserCatData> dataList = new List<UserCatData>();
			for (int i = 0, ie = SaveData.Instance.UserCat.data.Count; i < ie; i++)
			{
				if (SaveData.Instance.UserCat.data[i].useFlag != -2)
					dataList.Add(SaveData.Instance.UserCat.data[i]);
			}

			for (int i = 0, ie = clearCatIconList.Count; i < ie; i++)
			{
				if (clearCatIconList[i] == null)
					continue;

				// Fewer eligible cats than slots: the extra slots are skipped and left untouched.
				if (dataList == null || dataList.Count <= i)
					continue;

				clearCatIconList[i].Initialize(dataList[i]);

				clearCatIconList[i].SetDefaultScale();

				catExist = true;

				clearCatIconList[i].catSprite.transform.localScale = Vector3.zero;

				iTween.ScaleTo(clearCatIconList[i].catSprite.gameObject, iTween.Hash
				(
					"x", 1.0f,
					"y", 1.0f,
					"islocal", true,
					"time", 1.0f,
					"delay", i * 0.1f,
					"easetype", iTween.EaseType.easeOutBounce
				));

				// MoveFrom animates from (0, 0) to the icon's current local position, so each cat
				// bursts outward from its parent's origin.
				iTween.MoveFrom(clearCatIconList[i].gameObject, iTween.Hash
				(
					"x", 0.0f,
					"y", 0.0f,
					"islocal", true,
					"time", 1.0f,
					"delay", i * 0.1f,
					"easetype", iTween.EaseType.easeOutBack
				));
			}

			catClearLogo.transform.localScale = Vector3.zero;

			iTween.ScaleTo(catClearLogo.gameObject, iTween.Hash
			(
				"x", 100.0f,
				"y", 100.0f,
				"islocal", true,
				"time", 0.8f,
				"delay", catExist ? 0.4f : 0.0f,
				"easetype", iTween.EaseType.easeOutBounce,
				"oncompletetarget", this.gameObject,
				"oncomplete", "CatClearLogoTweenEnd"
			));
		}
	}

	/// <summary>
	/// Starts the hold that UpdateClear counts down: 0.8 s with cats, 0.2 s without. The in-play
	/// cat icon returns so CheckSpecialBlock can steer it.
	/// </summary>
	void CatClearLogoTweenEnd()
	{
		clearLogoAnimeTimer = catExist ? ClearLogoAnimeTime : ClearLogoAnimeTime * 0.25f;
		catIcon.gameObject.SetActive(true);
	}

	/// <summary>
	/// Chooses what motions 8 and 7 lead into from the rounds left: 3 → Eat, 2 → Stroke, 1 → Sleep.
	/// Any other value, including 0 after the last round, leaves the motions unchanged.
	/// </summary>
	void SetExplosionAnime()
	{
		switch (explosionNum)
		{
			case 1:
				catIcon.CatMotion[8].nextMotionType = CatManager.MotionType.Sleep;
				catIcon.CatMotion[7].nextMotionType = CatManager.MotionType.Sleep;
				catIcon.CatMotion[41].motionTime = 0.75f;
				break;
			case 2:
				catIcon.CatMotion[8].nextMotionType = CatManager.MotionType.Stroke;
				catIcon.CatMotion[7].nextMotionType = CatManager.MotionType.Stroke;
				catIcon.CatMotion[0].motionTime = 0.75f;
				break;
			case 3:
				catIcon.CatMotion[8].nextMotionType = CatManager.MotionType.Eat;
				catIcon.CatMotion[7].nextMotionType = CatManager.MotionType.Eat;
				catIcon.CatMotion[1].motionTime = 0.75f;
				break;
		}
	}

	/// <summary>
	/// Runs each frame during the clear sequence and waits for a settled board (CheckFree(true))
	/// before each step. While moves and rounds remain, it sends the cat to special blocks,
	/// finishes a round once the cat is done, or tries to place new special blocks. When none can
	/// be placed, or moves or rounds run out, it starts the score tally and ends the sequence.
	/// Example: 4 moves and 3 rounds → up to 3 rounds cost 3 moves, leaving 1 move worth 3000.
	/// </summary>
	void CheckSpecialBlock()
	{
		if (restTouch > 0 && explosionNum > 0)
		{
			// 揃い待ち.
			if (blockManager.CheckFree(true))
			{
				// 通常のブロック配置.
				blockList = blockManager.GetNotExplosionSpecialBlock();

				// 取る位置.
				if (blockList.Count > 0)
				{
					// Up to two distinct random targets are picked; each pick is removed from
					// blockList, and the cat is steered toward every pick.
					if (!catEat)
					{
						for (int i = 0; i < SpecialCreateNum; i++)
						{
							if (blockList.Count <= 0)
								break;

							int rand = Random.Range(0, blockList.Count);
							Block block = blockList[rand];
							targetBlock.Add(block);

							catIcon.SetTouchVelocity(block.transform.position, false);
							blockList.RemoveAt(rand);

							catEat = true;
						}
					}
					else if (CheckCatEatEnd())
					{
						// Round complete: every targeted block is released, one move and one round
						// are spent, and the cat's motion is set for the next round.
						for (int i = 0, ie = targetBlock.Count; i < ie; i++)
						{
							if (targetBlock[i] == null)
								continue;

							targetBlock[i].ReleaseTweenStart();
						}

						restTouch -= 1;
						explosionNum -= 1;
						SetExplosionAnime();

						catEat = false;
					}

					// Return so the next frame re-checks the board before acting again.
					return;
				}

				// ニュートラルのブロックを作成.
				bool blockSet = false;
				// No special block is left on the board, so up to two placements are tried; if at
				// least one succeeds, the sequence continues on later frames.
				for (int i = 0; i < SpecialCreateNum; i++)
				{
					if (blockManager.SetSpecialBlock())
						blockSet = true;
				}

				// 作成できなかった.
				if (!blockSet)
				{
					// 総合スコア加算.
					PlusScoreAnimation();

					// 演出終了.
					clearAnimeFlag = false;
				}
			}
		}
		else
		{
			// 揃い待ち.
			if (blockManager.CheckFree(true))
			{
				// 総合スコア加算.
				PlusScoreAnimation();

				// 演出終了.
				clearAnimeFlag = false;
			}
		}
	}

	/// <summary>
	/// True once the cat is in none of the run, walk or eat motions it uses to reach its targets.
	/// </summary>
	bool CheckCatEatEnd()
	{
		return (catIcon.motionType != CatManager.MotionType.TouchRun &&
						catIcon.motionType != CatManager.MotionType.TouchWalk &&
						catIcon.motionType != CatManager.MotionType.Eat);
	}

	// 総合スコアの加算アニメーション.
	void PlusScoreAnimation()
	{
		// Re-enters itself through the label tween's completion, so it runs as a loop of 0.5 s
		// steps. With plusNum 0 and 4 moves left, the first call adds 12000 and sets moves to 0.
		// The call fired by its tween then sees 0 moves, hides the label and particle and opens
		// the result. With no moves left, the first call opens the result directly.
		if (restTouch > 0)
		{
			// 仕様回数が移動回数より多い場合.
			if (plusNum > 0)
			{
				plusNum--;
				score.currentValue += PlusPoint;
				restTouch--;
				plusScoreLabel.text = "+" + PlusPoint;
			}
			else
			{
				// 現在の移動回数が0以上なら.
				int addScore = restTouch * PlusPoint;
				score.currentValue += addScore;
				restTouch = 0;
				plusScoreLabel.text = "+" + addScore;
			}

			// 「+3000」の表示.
			plusScoreLabel.transform.localScale = defaultScale * 2;
			plusScoreLabel.gameObject.SetActive(true);
			scoreParticle.gameObject.SetActive(true);
			scoreParticle.Play();

			// 「残り移動数」のSEを再生.
			SoundManager.PlaySe("RestTouchBonus");

			iTween.ScaleTo(plusScoreLabel.gameObject, iTween.Hash(
				"x", defaultScale.x,
				"y", defaultScale.y,
				"islocal", true,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutBounce,
				"oncompletetarget", this.gameObject,
				"oncomplete", "PlusScoreAnimation"
				));
		}
		else
		{
			scoreParticle.gameObject.SetActive(false);

			// 「+3000」の非表示.
			plusScoreLabel.gameObject.SetActive(false);

			// 残り移動の加算アニメ終了.
			resultWindow.LoadResultInterstitial(true);

			OpenClear();
		}
	}

	//------------------------------------
	// プレイ時間からのスコア計算.

	///<summary>
	///プレイ時間からのスコア計算開始
	///</summary>
	void StartLevelUpAnime()
	{
		CloseLevelUpAnime();
	}

	void CloseLevelUpAnime()
	{
		ShowAd();
	}

	// 通常用のゲームオーバー.
	void CheckGameOver()
	{
		CheckGameOverCommon();
	}

	// ゲームオーバーのチェック関数(共通).
	void CheckGameOverCommon()
	{
		// 回復可能ブロックが特殊効果中か.
		bool autoReleaseFlag = false;
		{
			// Any block whose type has autoRelease postpones game over. The break leaves only the
			// column loop, so the remaining rows are still scanned; the result is the same either
			// way.
			int y = 0;
			for (; y < blockManager.blockTotalY; y++)
			{
				int x = 0;
				for (; x < blockManager.blockTotalX; x++)
				{
					if (blockManager.blockAttributeList[blockManager.blocks[y, x].type].autoRelease)
					{
						autoReleaseFlag = true;
						break;
					}
				}
			}
		}

		// Game over needs time or moves used up, no result showing and no autoRelease block; it
		// stops the board and timer, refreshes the hint and ends swaps. A set stalemateFlag skips
		// the continue sequence here.
		if (CheckGameOverTouchAndTime() && !resultWindow.isOpenResult && !resultFlag && !autoReleaseFlag)
		{
			blockManager.stopFlag = true;
			blockManager.UpdateHint();
			resultFlag = true;
			blockManager.ResultAction(resultFlag);
			blockManager.swapEndFlag = true;
			timeGauge.stop = true;

			// Do not deploy a dead end.
			if (!blockManager.stalemateFlag)
				ContinueAnimation();
		}
	}

	// 時間切れ、または移動回数切れ.
	bool CheckGameOverTouchAndTime()
	{
		// Either limit counts; a stage with both limits at 0 never reaches game over through this
		// check.
		if (0 < timeGauge.maxTime && timeGauge.restTime <= 0f)
			return true;

		if (0 < restTouchTotal && restTouch <= 0)
			return true;

		return false;
	}

	#region GameOver

	// ゲームオーバーの紋章関連.
	[Header("ゲームオーバー")]
	public GameObject gameOverSprite;
	/// <summary>
	/// Cached in InitRestTouch; GameOverAnimation grows the sprite to twice this and bounces it
	/// back.
	/// </summary>
	Vector3 gameOverSpriteDefaultScale;

	bool gameOverAnimationFlag;

	/// <summary>
	/// Gate set by Stalemate and OpenGameOver; GameOverAnimation does nothing until one of them
	/// runs.
	/// </summary>
	bool gameOverStartFalg;

	/// <summary>
	/// Set once the game-over window opens; RetryCity then replays this stage instead of leaving
	/// for stage select.
	/// </summary>
	bool gameOver;

	/// <summary>
	/// Two-call sequence: the first call shows the sprite at twice its size with the dim filter and
	/// bounces it down over 1.5 s, naming itself as the completion callback; the second call hides
	/// it, clears both flags and opens the game-over window.
	/// </summary>
	void GameOverAnimation()
	{
		// ゲームオーバーのスプライトが表示し終わってからスタート.
		if (!gameOverStartFalg)
			return;

		if (!gameOverAnimationFlag)
		{
			gameOverAnimationFlag = true;

			gameOverSprite.transform.localScale = gameOverSpriteDefaultScale * 2;
			gameOverSprite.SetActive(true);
			continueFillter.SetActive(true);
			resultWindow.LoadResultInterstitial(false);

			// 1.5秒かける.
			SoundManager.PlaySe("RestTouchBonus");

			iTween.ScaleTo(gameOverSprite, iTween.Hash
			(
				"x", gameOverSpriteDefaultScale.x,
				"y", gameOverSpriteDefaultScale.y,
				"islocal", true,
				"time", 1.5f,
				"easetype", iTween.EaseType.easeOutBounce,
				"oncompletetarget", this.gameObject,
				"oncomplete", "GameOverAnimation"
			));
		}
		else
		{
			gameOverAnimationFlag = false;

			gameOverStartFalg = false;

			gameOverSprite.SetActive(false);

			OpenGameOverWindow();
		}
	}

	/// <summary>
	/// Starts the game-over display directly, without the continue window.
	/// </summary>
	public void Stalemate()
	{
		gameOverStartFalg = true;
		GameOverAnimation();
	}

	/// <summary>
	/// Same start as Stalemate, but closes the continue window first.
	/// </summary>
	public void OpenGameOver()
	{
		continueWindow.openFlag = false;
		gameOverStartFalg = true;
		GameOverAnimation();
	}

	/// <summary>
	/// Marks the result, hides the time-up overlay and opens the result window with a history
	/// payload: clear flag 0, play time 0, current moves and the color mission data. The game-over
	/// counter grows only while StageData.NotUpdateFlag is off, but the achievement step is
	/// recomputed from it either way.
	/// </summary>
	void OpenGameOverWindow()
	{
		resultFlag = true;
		blockManager.ResultAction(resultFlag);
		SoundManager.PlaySe("GameOver");
		HideTimeUp();

		if (!resultWindow.isOpenResult)
			resultWindow.gameObject.SetActive(true);

		resultWindow.OpenGameOver(
				stageNo,
				score.currentValue,
				CreateHstParams(1, 0, stageNo, starTotal, 0, restTouch, restTouchTotal, score.currentValue, continueCount, Post.PuzzleVerCode, SetColorData().ToArray())
		);

		if (!StageData.NotUpdateFlag)
			SaveData.Instance.puzzleGameOverTotal++;
		SaveData.Instance.SetAchieveStep(AchieveManager.AchieveType.PuzzleGameOver, AchieveManager.GetStep(AchieveManager.AchieveType.PuzzleGameOver, SaveData.Instance.puzzleGameOverTotal));

		gameOver = true;
	}

	#endregion

	#region Mission

	// ミッション関係.
	[Header("ミッション")]
	public float layoutWidth;
	public float layoutLeftPos;
	public float layoutTopPosY;
	public float layoutDownPosY;
	public GameObject clearBlockA;
	public Text clearBlockARestLabel;
	public GameObject clearBlockB;
	public Text clearBlockBRestLabel;
	public GameObject clearBlockC;
	public Text clearBlockCRestLabel;
	public GameObject plateIcon;
	public Text plateRestLabel;
	public GameObject enemyIcon;
	public Text enemyRestLabel;
	public GameObject flowerIcon;
	public Text flowerRestLabel;
	public Image flowerSprite;
	public GameObject ribbonIcon;
	public Text ribbonRestLabel;
	public GameObject loopPlateIcon;
	public Text loopPlateRestLabel;
	public GameObject cloverIcon;
	public Text cloverRestLabel;
	public GameObject colorIconOriginal;
	public GameObject restScoreRoot;
	public Text restScoreText;
	public int scoreStar1;
	public int scoreStar2;
	public int scoreStar3;
	public Text restScoreLabelBig;
	public Text plusScoreLabel;
	Vector3 defaultScale;
	public ParticleSystem scoreParticle;

	/// <summary>
	/// Active mission icons in display order; an icon is added when it turns active and removed
	/// when it turns inactive. The count must be 0 for CheckClear to pass.
	/// </summary>
	List<GameObject> missionList = new List<GameObject>();
	List<GameObject> colorMissionList = new List<GameObject>();

	/// <summary>
	/// colorIcons, colorRestLabels and colorRestTotals share one index with
	/// blockManager.spriteNames and blockManager.colorReleaseCounts.
	/// </summary>
	List<GameObject> colorIcons = new List<GameObject>();

	List<Text> colorRestLabels = new List<Text>();

	[HideInInspector]
	public List<int> colorRestTotals = new List<int>();

	/// <summary>
	/// Clones one color icon per block sprite under the original's parent and position, and wires
	/// its child "Image" and "Text", both of which must exist. Colors below blockColorTotal read
	/// their target from column ClearClorTotal + i of the stage row; the rest get a target of 0.
	/// </summary>
	void InitMission()
	{
		for (int i = 0; i < blockManager.spriteNames.Count; i++)
		{
			colorIcons.Add(Instantiate(colorIconOriginal));
			colorIcons[i].transform.parent = colorIconOriginal.transform.parent;
			colorIcons[i].transform.localPosition = colorIconOriginal.transform.localPosition;
			colorIcons[i].transform.localScale = colorIconOriginal.transform.localScale;
			colorIcons[i].transform.Find("Image").GetComponent<Image>().sprite
					= SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.spriteNames[i]);
			colorRestLabels.Add(colorIcons[i].transform.Find("Text").GetComponent<Text>());
			if (i < blockManager.blockColorTotal)
				colorRestTotals.Add(int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.ClearClorTotal + i)));
			else
				colorRestTotals.Add(0);
		}
	}

	/// <summary>
	/// For each mission type the label is refreshed every frame, but missionList and the layout
	/// change only when the wanted visibility differs from the icon's activeSelf. The active state
	/// thus doubles as the record of list membership, so an icon is not added twice while only this
	/// method toggles it.
	/// </summary>
	void UpdateMission()
	{
		// クリア対象のブロック_A
		clearBlockARestLabel.text = "x" + blockManager.clearBlockATotal;

		bool flag = blockManager.clearBlockATotal > 0;

		if (clearBlockA.activeSelf != flag)
		{
			clearBlockA.SetActive(flag);

			if (flag)
				missionList.Add(clearBlockA);
			else
				missionList.Remove(clearBlockA);

			UpdateMissionLayout(missionList);
		}

		// クリア対象のブロック_B.
		clearBlockBRestLabel.text = "x" + blockManager.clearBlockBTotal;

		flag = blockManager.clearBlockBTotal > 0;

		if (clearBlockB.activeSelf != flag)
		{
			clearBlockB.SetActive(flag);

			if (flag)
				missionList.Add(clearBlockB);
			else
				missionList.Remove(clearBlockB);

			UpdateMissionLayout(missionList);
		}

		// クリア対象のブロック_C.
		clearBlockCRestLabel.text = "x" + blockManager.clearBlockCTotal;

		flag = blockManager.clearBlockCTotal > 0;

		if (clearBlockC.activeSelf != flag)
		{
			clearBlockC.SetActive(flag);

			if (flag)
				missionList.Add(clearBlockC);
			else
				missionList.Remove(clearBlockC);

			UpdateMissionLayout(missionList);
		}

		// クリア対象のお皿.
		plateRestLabel.text = "x" + blockManager.plateTotal;

		flag = blockManager.plateTotal > 0;

		if (plateIcon.activeSelf != flag)
		{
			plateIcon.SetActive(flag);

			if (flag)
				missionList.Add(plateIcon);
			else
				missionList.Remove(plateIcon);

			UpdateMissionLayout(missionList);
		}

		// クリア対象のにゃんすけ.
		enemyRestLabel.text = "x" + blockManager.enemyTotal;

		flag = blockManager.enemyTotal > 0;

		if (enemyIcon.activeSelf != flag)
		{
			enemyIcon.SetActive(flag);

			if (flag)
				missionList.Add(enemyIcon);
			else
				missionList.Remove(enemyIcon);

			UpdateMissionLayout(missionList);
		}

		// クリア対象の花.
		flowerRestLabel.text = blockManager.flowerCurrent + "/" + blockManager.flowerNeed;

		// Flowers and clovers show progress as current/need, e.g. "2/5", and stay listed while
		// current is below need.
		flag = blockManager.flowerCurrent < blockManager.flowerNeed;

		if (flowerIcon.activeSelf != flag)
		{
			flowerIcon.SetActive(flag);

			if (flag)
				missionList.Add(flowerIcon);
			else
				missionList.Remove(flowerIcon);

			UpdateMissionLayout(missionList);
		}

		// クリア対象のリボン.
		ribbonRestLabel.text = "x" + blockManager.ribbonTotal;

		flag = blockManager.ribbonTotal > 0;

		if (ribbonIcon.activeSelf != flag)
		{
			ribbonIcon.SetActive(flag);

			if (flag)
				missionList.Add(ribbonIcon);
			else
				missionList.Remove(ribbonIcon);

			UpdateMissionLayout(missionList);
		}

		// クリア対象の回復可能な皿.
		loopPlateRestLabel.text = "x" + blockManager.loopPlateTotal;

		flag = blockManager.loopPlateTotal > 0;

		if (loopPlateIcon.activeSelf != flag)
		{
			loopPlateIcon.SetActive(flag);

			if (flag)
				missionList.Add(loopPlateIcon);
			else
				missionList.Remove(loopPlateIcon);

			UpdateMissionLayout(missionList);
		}

		// クリア対象のクローバー.
		cloverRestLabel.text = blockManager.cloverCurrent + "/" + blockManager.cloverNeed;

		flag = blockManager.cloverCurrent < blockManager.cloverNeed;

		if (cloverIcon.activeSelf != flag)
		{
			cloverIcon.SetActive(flag);

			if (flag)
				missionList.Add(cloverIcon);
			else
				missionList.Remove(cloverIcon);

			UpdateMissionLayout(missionList);
		}

		//--------------------
		// メイン以外の色ブロック.

		// 色別のクリア対象ブロック.
		for (int i = 0; i < blockManager.spriteNames.Count; i++)
		{
			// Remaining color count is target minus released: target 10 with 4 released shows
			// "x6". Once released reaches the target the icon is hidden and leaves the list.
			int total = colorRestTotals[i] - blockManager.colorReleaseCounts[i];
			colorRestLabels[i].text = "x" + total;
			flag = total > 0;
			if (colorIcons[i].activeSelf != flag)
			{
				colorIcons[i].SetActive(flag);
				if (flag)
					missionList.Add(colorIcons[i]);
				else
					missionList.Remove(colorIcons[i]);

				UpdateMissionLayout(missionList);
			}
		}
		//--------------------

		// 「残りスコア」「現在のスコア」.
		bool showScoreOnly = false;

		// With a score target, restScoreRoot stays in missionList until the score reaches it,
		// which makes the target a clear condition. Its visibility is not tied to membership, so
		// the list itself is searched.
		if (scoreStar1 > 0)
		{
			restScoreText.text = "" + score.currentValue + "/" + scoreStar1;

			flag = (score.currentValue < scoreStar1);

			showScoreOnly = !flag;

			bool exist = false;
			for (int i = 0, ie = missionList.Count; i < ie; i++)
			{
				if (missionList[i] == restScoreRoot)
				{
					exist = true;
					break;
				}
			}

			if (flag && !exist)
				missionList.Add(restScoreRoot);
			else if (!flag && exist)
				missionList.Remove(restScoreRoot);
		}
		else
		{
			showScoreOnly = true;
		}

		// Once the target is met, or when there is none, the small label is hidden and the large
		// one shows the score, with "/target" only when a target exists: 1200 with target 1000
		// shows "1200/1000".
		if (showScoreOnly)
		{
			restScoreText.gameObject.SetActive(false);

			restScoreLabelBig.text = "" + score.currentValue + (scoreStar1 > 0 ? "/" + scoreStar1 : string.Empty);
			restScoreLabelBig.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Places each icon at layoutLeftPos + layoutWidth × i. restScoreRoot is not moved but still
	/// takes its index, so a slot stays empty where it sits: with left -200, width 100 and list [A,
	/// restScoreRoot, B], A goes to -200 and B to 0.
	/// </summary>
	void UpdateMissionLayout(List<GameObject> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] == restScoreRoot)
				continue;

			vecTemp = list[i].transform.localPosition;
			vecTemp.x = layoutLeftPos + layoutWidth * i;
			list[i].transform.localPosition = vecTemp;
		}
	}

	#endregion // Mission.

	#region Result

	//--------------------

	// クリア分の移動ポイント(クリア時に毎回ポイントは排除)
	static void ClearPlusChancePoint()
	{
		// One heart per call unless the stage is in free play.
		if (!CurrentStageFreePlay)
			SaveData.Instance.heart += 1;
	}

	// シーンを頭から読み込む時.
	bool retryFlag = false;

	/// <summary>
	/// retryFlag stops repeated taps from starting a second load; it is an instance field, so the
	/// reloaded scene starts with it false. Both branches reload the current scene, and the first
	/// also clears firstClearFlag.
	/// </summary>
	void Retry()
	{
		if (retryFlag)
			return;

		retryFlag = true;

		if (firstClearFlag)
		{
			firstClearFlag = false;
			SceneChange.FadeInOut(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, true);
		}
		else
		{
			SceneChange.FadeInOut(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, true);
		}
	}

	/// <summary>
	/// Reloads the current scene, guarded by retryFlag.
	/// </summary>
	public void RetryMenu()
	{
		if (retryFlag)
			return;

		retryFlag = true;
		SceneChange.FadeInOut(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, true);
	}

	/// <summary>
	/// After a game over it replays this stage; otherwise it goes to stage select.
	/// </summary>
	public void RetryCity()
	{
		if (retryFlag)
			return;

		retryFlag = true;

		if (firstClearFlag)
			firstClearFlag = false;

		if (gameOver)
		{
			// RetrySameStage checks retryFlag too, so the flag set above is cleared first or the
			// call would return without loading.
			retryFlag = false;
			RetrySameStage();
		}
		else
		{
			SceneChange.Curtain("PuzzleSelect", true);
		}
	}

	public void ReturnHome()
	{
		SceneChange.Curtain("House", true);
	}

	// シーンを頭から読み込む時(同じパズル).
	void RetrySameStage()
	{
		// stageNo is written back before reloading because the stored stage number may have
		// changed since Awake, and the reloaded scene reads its stage from WorldManager.
		if (retryFlag)
			return;

		retryFlag = true;

		WorldManager.SetStageNumber(stageNo);
		SceneChange.FadeInOut(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, true);
		firstClearFlag = false;
	}

	/// <summary>
	/// Resumes play only when no result is showing.
	/// </summary>
	void StopFinishWindowClose()
	{
		if (!resultFlag)
		{
			StopFinish();
		}
	}

	/// <summary>
	/// The destination depends on the active scene: "PuzzleStage" leads to "PuzzleSelect", any
	/// other scene to "EventSelect".
	/// </summary>
	void StageBack()
	{
		if (firstClearFlag)
		{
			firstClearFlag = false;
		}

		SceneChange.FadeInOut(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "PuzzleStage" ? "PuzzleSelect" : "EventSelect", true);
	}

	// クリアとゲームオーバーの場合の背景飾りの挙動.

	// continue.
	bool continueAnimationFlag;

	/// <summary>
	/// Two-call sequence like GameOverAnimation: the first call plays the time-up sprite and passes
	/// its own name as the completion callback. The second hides the sprite and opens the continue
	/// window, leaving the dim filter on until HideTimeUp runs from Continue or the game-over
	/// window.
	/// </summary>
	void ContinueAnimation()
	{
		if (!continueAnimationFlag)
		{
			continueAnimationFlag = true;
			SetTimeUp("ContinueAnimation");
		}
		else
		{
			continueAnimationFlag = false;
			turnEndSprite.gameObject.SetActive(false);

			continueWindow.openFlag = true;
		}
	}

	//----------------------------

	int continueCount;

	[Header("コンティニュー")]
	public Image turnEndSprite;
	Vector3 turnEndSpriteDefaultScale;

	public GameObject continueFillter;

	/// <summary>
	/// Bounces the time-up sprite from twice its cached size down to it over 1.5 s; methodName must
	/// name a method on this GameObject, because iTween calls it by name. Timed stages swap in a
	/// different sprite from the puzzle atlas.
	/// </summary>
	void SetTimeUp(string methodName)
	{
		turnEndSprite.transform.localScale = turnEndSpriteDefaultScale * 2;
		turnEndSprite.gameObject.SetActive(true);
		continueFillter.SetActive(true);

		if (0 < timeGauge.maxTime)
			turnEndSprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite("efect_12");

		iTween.ScaleTo(turnEndSprite.gameObject, iTween.Hash
		(
			"x", turnEndSpriteDefaultScale.x,
			"y", turnEndSpriteDefaultScale.y,
			"islocal", true,
			"time", 1.5f,
			"easetype", iTween.EaseType.easeOutBounce,
			"oncompletetarget", this.gameObject,
			"oncomplete", methodName
		));
	}

	void HideTimeUp()
	{
		turnEndSprite.gameObject.SetActive(false);
		continueFillter.SetActive(false);
	}

	public Window continueWindow = null;
	// 購入関係.

	// 追加可能個数テキスト.
	public Text ticketPlusNum;

	/// <summary>
	/// While the continue window is open, shows the extra moves the next continue adds; the badge's
	/// parent is hidden when that bonus is 0.
	/// </summary>
	void UpdateContinue()
	{
		if (continueWindow.openFlag && ticketPlusNum != null)
		{
			int plusNum = SaveData.Instance.GetPlusContinue();
			ticketPlusNum.text = "+" + plusNum;

			ticketPlusNum.transform.parent.gameObject.SetActive((0 < plusNum));
		}
	}

	/// <summary>
	/// Works only during a result. When the currency check passes, the result is cleared and play
	/// resumes. Timed stages get RatioFrame (15) through AddTime, and move-limited stages restart
	/// at 5 plus the stored bonus, which then grows by one: with bonus 0 the first continue gives 5
	/// moves, the second 6. The hammer, shuffle and one color hammer become usable again. OpenClear
	/// resets the bonus to 0.
	/// </summary>
	public void Continue()
	{
		if (!resultFlag)
			return;

		if (BuyManager.CheckCurrency(BuyManager.Category.PuzzleContinue, 0, 1))
		{
			HideTimeUp();

			blockManager.stopFlag = false;

			// ゲームオーバーの情報を保持.
			resultFlag = false;
			blockManager.ResultAction(resultFlag);
			blockManager.swapEndFlag = false;
			continueCount += 1;

			// Window close.
			continueWindow.openFlag = false;

			int addContinueNum = SaveData.Instance.GetPlusContinue();

			// 残り移動回数の加算.
			if (0 < timeGauge.maxTime)
				timeGauge.AddTime(RatioFrame, true);

			if (0 < restTouchTotal)
				restTouch = 5 + addContinueNum;

			// 追加できる数の更新.
			SaveData.Instance.SetPlusContinue(addContinueNum + 1);

			// Hammer.
			hammerUse = false;

			// Shuffle.
			shuffleUse = false;

			// ColorHammer.
			colorHammmerCount = 1;

			BuyManager.BuyItem(BuyManager.Category.PuzzleContinue, 0, 1, false);

			// HST パズルゲーム履歴.
			BuyManager.SendHst(
				(int)HST.OpelHistoryServer.PuzzleContinue,
				WorldManager.GetStageNumberAsServer(),
				1,
				1,
				15,
				SaveData.Instance.diamond + 15,
				restTouch,
				1,
				0
			);
		}
		else
		{
			// Not enough currency: the shortage window opens with the continue price.
			lackWindow.CheckCurrency(0, BuyManager.GetPrice(BuyManager.Category.PuzzleContinue));
		}
	}


	#endregion // Result.

	#region Item

	//--------------------
	// アイテム関係.

	// アイテム使用画面表示中.

	// ウィンドウ起動時のカメラ使用のため.
	[Header("アイテム関係")]
	[SerializeField]
	Camera uiCamera;

	[SerializeField]
	LackWindow lackWindow;

	// ハンマー関係.
	[Header("ハンマー")]
	[SerializeField]
	Window hammerCheckWindow;

	// ハンマー使用時のパーティクル.
	public ParticleSystem hammerParticle;

	// ハンマーの残量.
	public Text restHammerText;

	public GameObject price;

	// ハンマーのオブジェクト.
	public GameObject hammerObject;

	// ハンマーのスプライト(親オブジェクト)
	public GameObject hammerSprite;

	// ハンマーアイテムの背景(ブロック以外の他は全て触れないように).
	public GameObject hammerFillter;

	public BreathMove hammerBreathMove;

	Vector3 hammerSpriteDefaultScale;
	Vector3 hammerSpriteDefaultPos;

	RectTransform hammerParentRectTrans;

	[SerializeField]
	public Button hammerButton;

	// ハンマーアイテム フラグ.
	public bool useHammerFlagValue = false;
	/// <summary>
	/// One hammer per play: set when a hammer animation finishes and cleared by Continue; while
	/// set, UpdateHammer keeps the button disabled and hides its stock and price.
	/// </summary>
	bool hammerUse = false;

	/// <summary>
	/// The block picked by the last hammer or color hammer tap; the finishing steps of both
	/// animations read it.
	/// </summary>
	Block touchBlock;

	/// <summary>
	/// True from the accepted tap until HammerAnimeFinish; both hammer buttons refuse to act while
	/// it is set.
	/// </summary>
	bool hammerAnimeFlag;

	bool useHammerFlag
	{
		get { return (useHammerFlagValue); }
		set
		{
			// Arming is refused during a result, and any change is ignored while a shuffle
			// animates. Arming starts the icon wobble, stops the board and plays the slow sparkle
			// on blocks with sameCheckFlag. Disarming stops those sparkles and resumes the board,
			// and resets the wobble only when no hammer animation is running.
			if ((resultFlag && value) || shuffleAnime)
				return;

			if (value && !hammerAnimeFlag)
			{
				hammerBreathMove.enabled = true;
				hammerBreathMove.rotMoveRadius.z = 20.0f;

				blockManager.stopFlag = true;

				// 共用キラキラを一時停止.
				for (int i = 0; i < blockManager.blockTotalY; i++)
				{
					for (int j = 0; j < blockManager.blockTotalX; j++)
					{
						if (blockManager.blockAttributeList[blockManager.blocks[i, j].type].sameCheckFlag == true)
						{
							if (!blockManager.blocks[i, j].sameCheckFlagStop)
							{
								blockManager.blocks[i, j].bonusParticle.GetComponent<Renderer>().material = blockManager.slowBlockExplosionMaterial;
								blockManager.blocks[i, j].bonusParticle.Play();
							}
						}
					}
				}

				useHammerFlagValue = value;
				hammerCheckWindow.openFlag = value;
			}
			else
			{
				if (!hammerAnimeFlag)
				{
					hammerBreathMove.enabled = true;
					hammerBreathMove.rotMoveRadius.z = 0.01f;
				}

				blockManager.stopFlag = false;

				for (int i = 0; i < blockManager.blockTotalY; i++)
				{
					for (int j = 0; j < blockManager.blockTotalX; j++)
					{
						if (blockManager.blockAttributeList[blockManager.blocks[i, j].type].sameCheckFlag == true)
						{
							if (!blockManager.blocks[i, j].sameCheckFlagStop)
							{
								blockManager.blocks[i, j].bonusParticle.Stop();
							}
						}
					}
				}

				// 表示.
				useHammerFlagValue = value;
				hammerCheckWindow.openFlag = value;
			}
		}
	}

	/// <summary>
	/// Caches the hammer sprite's resting scale and position for the return tween; its parent must
	/// be a RectTransform, or the cast throws.
	/// </summary>
	void InitHammer()
	{
		useHammerFlag = false;

		hammerSpriteDefaultScale = hammerSprite.transform.localScale;
		hammerSpriteDefaultPos = hammerSprite.transform.localPosition;

		hammerParentRectTrans = (RectTransform)hammerSprite.transform.parent;
	}

	/// <summary>
	/// Ignored while a color hammer animates; an armed color hammer is first disarmed through its
	/// own button handler. The button then toggles arming, given stock or enough currency;
	/// otherwise the shortage window opens and Stop is called.
	/// </summary>
	public void OnClickHammerButton()
	{
		if (colorHammerAnimeFlag)
			return;

		if (useColorHammerFlag)
			OnClickColorHammerButton();

		if (hammerAnimeFlag || resultFlag)
			return;

		if (SaveData.Instance.puzzleHammer > 0 || BuyManager.CheckCurrency(BuyManager.Category.PuzzleHammer, 0, 1))
		{
			useHammerFlag = !useHammerFlag;
		}
		else
		{
			if (!resultFlag)
			{
				lackWindow.CheckCurrency(0, BuyManager.GetPrice(BuyManager.Category.PuzzleHammer));
				Stop();
			}
		}
	}

	/// <summary>
	/// Shows the stock count when positive, the price otherwise, and neither after a use. While
	/// armed, a release picks the block closest to the pointer in screen space through
	/// blockManager.eyeCamera. A pick farther than 50 pixels, or a block that is releasing or
	/// cannot be released, is ignored and the hammer stays armed.
	/// </summary>
	void UpdateHammer()
	{
		if (SaveData.Instance != null && SaveData.Instance.puzzleHammer <= 0)
		{
			restHammerText.transform.parent.gameObject.SetActive(false);
			price.SetActive(true);
		}
		else
		{
			restHammerText.transform.parent.gameObject.SetActive(true);
			restHammerText.text = string.Empty + SaveData.Instance.puzzleHammer;
			price.SetActive(false);
		}

		if (hammerUse)
		{
			price.SetActive(false);
			restHammerText.transform.parent.gameObject.SetActive(false);
		}

		if (useHammerFlag && !hammerAnimeFlag)
		{
			if (Input.GetMouseButtonUp(0))
			{
				touchBlock = null;

				Vector3 tup = Input.mousePosition;

				float ans = 1000000f;

				for (int y = 0; y < blockManager.blockTotalX; y++)
				{
					for (int x = 0; x < blockManager.blockTotalY; x++)
					{
						float dist = Vector2.Distance(blockManager.eyeCamera.WorldToScreenPoint(blockManager.blocks[x, y].transform.position), tup);

						if (dist < ans)
						{
							ans = dist;
							touchBlock = blockManager.blocks[x, y];
						}
					}
				}

				// フリック量が一定値以下の場合はそのまま非表示.
				if (ans > 50f)
					return;

				//ハンマーが当てられなかったらスキップ.
				if (touchBlock.releaseFlag || !blockManager.blockAttributeList[touchBlock.type].releasePossible || touchBlock.releasePossibleStop)
				{
					return;
				}


				// ハンマーアイテム積んだらもう1回押してcancelできなくします.
				if (!hammerAnimeFlag)
					hammerBreathMove.enabled = false;

				// Accepted tap: the button is locked, the prompt closed, and the chain runs move →
				// three 1.6× pulses → shrink → strike → return. The pulses compound: scale 1 → 1.6
				// → 2.56 → 4.096, then back to the cached size.
				hammerAnimeFlag = true;

				hammerButton.interactable = false;

				hammerCheckWindow.openFlag = false;

				scaleNum = ScaleNum;

				SetHammerMoveAnime(touchBlock.transform.position);
			}
			else
			{
				// 押しても押さなくても一緒のため(14シーズン).
				if (resultFlag)
					useHammerFlag = false;
			}
		}

		// The touch blocker covers the screen while either hammer is armed or the shuffle prompt
		// is open or running. interactable is recomputed every frame, so after a use it stays
		// false even though HammerAnimeFinish set it true.
		hammerFillter.SetActive(useColorHammerFlag || useHammerFlag || shuffleCheckWindow.openFlag || shuffleAnime);
		hammerButton.interactable = !hammerUse;
	}

	public float HammerAnimeTime = 0.5f;

	/// <summary>
	/// Pulse count shared by both hammers through scaleNum.
	/// </summary>
	int ScaleNum = 3;
	int scaleNum;

	/// <summary>
	/// Converts the block's world position to screen space with Camera.main, then to a local point
	/// in the hammer's parent rect using uiCamera, and tweens the sprite there.
	/// </summary>
	void SetHammerMoveAnime(Vector3 pos)
	{
		Vector3 worldPos = Camera.main.WorldToScreenPoint(pos);
		Vector2 tempPos = Vector2.zero;

		RectTransformUtility.ScreenPointToLocalPointInRectangle
		(
			hammerParentRectTrans,
			worldPos,
			uiCamera,
			out tempPos
		);

		iTween.MoveTo(hammerSprite, iTween.Hash(
			"x", tempPos.x,
			"y", tempPos.y,
			"islocal", true,
			"time", HammerAnimeTime,
			"easetype", iTween.EaseType.easeInOutQuad,
			"oncompletetarget", this.gameObject,
			"oncomplete", "SetHammerBigAnime"
		));
	}

	/// <summary>
	/// Calls itself on each pulse's completion until scaleNum reaches 0, then starts the shrink.
	/// </summary>
	void SetHammerBigAnime()
	{
		// Loop.
		if (scaleNum > 0)
		{
			scaleNum--;

			iTween.ScaleTo(hammerSprite, iTween.Hash(
				"x", hammerSprite.transform.localScale.x * 1.6f,
				"y", hammerSprite.transform.localScale.y * 1.6f,
				"islocal", true,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeOutBack,
				"oncompletetarget", this.gameObject,
				"oncomplete", "SetHammerBigAnime"
			));
		}
		else
		{
			SetHammerSmallAnime();
		}
	}

	void SetHammerSmallAnime()
	{
		iTween.ScaleTo(hammerSprite, iTween.Hash(
			"x", hammerSpriteDefaultScale.x,
			"y", hammerSpriteDefaultScale.y,
			"islocal", true,
			"time", HammerAnimeTime,
			"easetype", iTween.EaseType.easeInBack,
			"oncompletetarget", this.gameObject,
			"oncomplete", "HammerAnimeFinishMoveAnime"
		));
	}

	/// <summary>
	/// The strike: the particle plays at the block, the block is recorded as blockManager's
	/// previous catch and swap block, and its release starts. Stock is spent from save data when
	/// available, otherwise through BuyItem; disarming resumes the board, and the history record
	/// carries the counts before and after.
	/// </summary>
	void HammerAnimeFinishMoveAnime()
	{
		Vector3 worldPos = Camera.main.WorldToScreenPoint(touchBlock.transform.position);
		Vector2 tempPos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			hammerParentRectTrans,
			worldPos,
			uiCamera,
			out tempPos
		);
		hammerParticle.transform.localPosition = tempPos;
		hammerParticle.Play();

		blockManager.catchBlockPrev = touchBlock;
		blockManager.swapBlockPrev = touchBlock;
		touchBlock.ReleaseTweenStart();

		// 使用回数加算(実績用).
		SaveData.Instance.itemUseTotal++;
		SaveData.Instance.SetAchieveStep(AchieveManager.AchieveType.ItemUse, AchieveManager.GetStep(AchieveManager.AchieveType.ItemUse, SaveData.Instance.itemUseTotal));

		// アイテムを使う時、有料分があったら無料分を削ってから、無料分がなくなるとwebに送る.
		if (SaveData.Instance.puzzleHammer > 0)
		{
			SaveData.Instance.puzzleHammer -= 1;
			SaveData.Instance.SaveAllData();
		}
		else
		{
			SaveData.Instance.puzzleHammer -= 1;
			BuyManager.BuyItem(BuyManager.Category.PuzzleHammer, 0, 1, false);
		}

		useHammerFlag = false;

		// SE.
		SoundManager.PlaySe("UseHammer");

		// HST パズルゲーム履歴.
		BuyManager.SendHst(
				(int)HST.OpelHistoryServer.PuzzleHammer,
				WorldManager.GetStageNumberAsServer(),
				1,
				1,
				15,
				SaveData.Instance.diamond + 15,
				restTouch,
				SaveData.Instance.puzzleHammer + 1,
				SaveData.Instance.puzzleHammer
		);

		iTween.MoveTo(hammerSprite, iTween.Hash(
			"x", hammerSpriteDefaultPos.x,
			"y", hammerSpriteDefaultPos.y,
			"islocal", true,
			"time", HammerAnimeTime,
			"easetype", iTween.EaseType.easeInOutQuad,
			"oncompletetarget", this.gameObject,
			"oncomplete", "HammerAnimeFinish"
		));
	}

	/// <summary>
	/// Unlocks once the sprite is back at its resting position and marks the hammer used for this
	/// play.
	/// </summary>
	void HammerAnimeFinish()
	{
		hammerAnimeFlag = false;

		hammerButton.interactable = true;

		// ウィンドウ立ち上がった時に向きがずれないように.
		hammerBreathMove.enabled = true;
		hammerBreathMove.rotMoveRadius.z = 0.01f;

		hammerUse = true;
	}

	/// <summary>
	/// A purchase adds 3 hammers and saves at once.
	/// </summary>
	void BuySuccessHammer()
	{
		SaveData.Instance.puzzleHammer += 3;
		SaveData.Instance.SaveAllData();
	}

	#endregion // Item.

	#region ColorHammer

	//--------------------
	// カラーハンマー関連.

	[Header("カラーハンマー")]
	// カラーハンマー使用画面表示中.
	[SerializeField]
	private Window colorHammerCheckWindow;

	// カラーハンマーのオブジェクト.
	public GameObject colorHammerObject;

	// カラーハンマー使用時のパーティクル.
	public ParticleSystem colorHammerParticle;

	// カラーハンマーの残量.
	public Text restColorHammerText;
	public GameObject colorHammerprice;

	// カラーハンマーのスプライト(親オブジェクト)
	public GameObject colorHammerSprite;

	public BreathMove colorHammerBreathMove;

	Vector3 colorHammerSpriteDefaultScale;
	Vector3 colorHammerSpriteDefaultPos;

	[SerializeField]
	public Button colorHammerButton;

	RectTransform colorHammerParentRectTrans;

	/// <summary>
	/// True from the accepted color hammer tap until ColorHammerAnimeFinish.
	/// </summary>
	bool colorHammerAnimeFlag;

	// カラーハンマーアイテム フラグ.
	public bool useColorHammerFlagValue = false;
	bool useColorHammerFlag
	{
		get { return (useColorHammerFlagValue); }
		set
		{
			// Same arming rules as useHammerFlag, applied to the color hammer's wobble and prompt.
			if ((resultFlag && value) || shuffleAnime)
				return;

			if (value && !colorHammerAnimeFlag)
			{
				colorHammerBreathMove.enabled = true;
				colorHammerBreathMove.rotMoveRadius.z = 20.0f;

				blockManager.stopFlag = true;

				// 共用キラキラを一時停止.
				for (int i = 0; i < blockManager.blockTotalY; i++)
				{
					for (int j = 0; j < blockManager.blockTotalX; j++)
					{
						if (blockManager.blockAttributeList[blockManager.blocks[i, j].type].sameCheckFlag == true)
						{
							if (!blockManager.blocks[i, j].sameCheckFlagStop)
							{
								blockManager.blocks[i, j].bonusParticle.GetComponent<Renderer>().material = blockManager.slowBlockExplosionMaterial;
								blockManager.blocks[i, j].bonusParticle.Play();
							}
						}
					}
				}

				useColorHammerFlagValue = value;
				colorHammerCheckWindow.openFlag = value;
			}
			else
			{
				if (!colorHammerAnimeFlag)
				{
					colorHammerBreathMove.enabled = true;
					colorHammerBreathMove.rotMoveRadius.z = 0.01f;
				}

				blockManager.stopFlag = false;

				for (int i = 0; i < blockManager.blockTotalY; i++)
				{
					for (int j = 0; j < blockManager.blockTotalX; j++)
					{
						if (blockManager.blockAttributeList[blockManager.blocks[i, j].type].sameCheckFlag == true)
						{
							if (!blockManager.blocks[i, j].sameCheckFlagStop)
							{
								blockManager.blocks[i, j].bonusParticle.Stop();
							}
						}
					}
				}

				// 表示.
				useColorHammerFlagValue = value;
				colorHammerCheckWindow.openFlag = value;
			}
		}
	}

	/// <summary>
	/// Caches the resting transform and enables the button only while uses remain.
	/// </summary>
	void InitColorHammer()
	{
		useColorHammerFlag = false;

		colorHammerSpriteDefaultScale = colorHammerSprite.transform.localScale;
		colorHammerSpriteDefaultPos = colorHammerSprite.transform.localPosition;

		colorHammerButton.interactable = colorHammmerCount > 0;

		colorHammerParentRectTrans = (RectTransform)colorHammerSprite.transform.parent;
	}

	/// <summary>
	/// Color hammer uses left in this play; ColorHammerAnimeFinish spends one, and Continue sets it
	/// back to 1.
	/// </summary>
	public int colorHammmerCount = 1;

	/// <summary>
	/// Ignored while the hammer animates. An armed hammer is disarmed and an open shuffle prompt
	/// closed before this button toggles arming; with no uses left, during a result or during its
	/// own animation it stops after those steps.
	/// </summary>
	public void OnClickColorHammerButton()
	{
		if (hammerAnimeFlag)
			return;

		if (useHammerFlag)
			OnClickHammerButton();

		if (shuffleCheckWindow.openFlag)
			shuffleCheckWindow.Close();

		if (colorHammerAnimeFlag || resultFlag || colorHammmerCount <= 0)
			return;

		if (SaveData.Instance.puzzleColorHammer > 0 || BuyManager.CheckCurrency(BuyManager.Category.PuzzleColorHammer, 0, 1))
		{
			useColorHammerFlag = !useColorHammerFlag;
		}
		else
		{
			if (!resultFlag)
			{
				lackWindow.CheckCurrency(0, BuyManager.GetPrice(BuyManager.Category.PuzzleColorHammer));
				Stop();
			}
		}
	}

	/// <summary>
	/// Same display and tap picking as UpdateHammer, except that the button follows
	/// colorHammmerCount every frame and the touch blocker is handled in UpdateHammer.
	/// </summary>
	void UpdateColorHammer()
	{
		colorHammerButton.interactable = colorHammmerCount > 0;

		if (SaveData.Instance != null && SaveData.Instance.puzzleColorHammer <= 0)
		{
			restColorHammerText.transform.parent.gameObject.SetActive(false);
			colorHammerprice.SetActive(true);
		}
		else
		{
			restColorHammerText.transform.parent.gameObject.SetActive(true);
			restColorHammerText.text = string.Empty + SaveData.Instance.puzzleColorHammer;
			colorHammerprice.SetActive(false);
		}

		if (colorHammmerCount <= 0)
		{
			colorHammerprice.SetActive(false);
			restColorHammerText.transform.parent.gameObject.SetActive(false);
		}

		if (useColorHammerFlag && !colorHammerAnimeFlag)
		{
			if (Input.GetMouseButtonUp(0))
			{
				touchBlock = null;

				Vector3 tup = Input.mousePosition;

				float ans = 1000000f;

				for (int y = 0; y < blockManager.blockTotalX; y++)
				{
					for (int x = 0; x < blockManager.blockTotalY; x++)
					{
						float dist = Vector2.Distance(blockManager.eyeCamera.WorldToScreenPoint(blockManager.blocks[x, y].transform.position), tup);

						if (dist < ans)
						{
							ans = dist;
							touchBlock = blockManager.blocks[x, y];
						}
					}
				}

				// フリック量が一定値以下の場合はそのまま非表示.
				if (ans > 50f)
					return;

				//カラーハンマーが当てられなかったらスキップ.
				if (touchBlock.releaseFlag || !blockManager.blockAttributeList[touchBlock.type].releasePossible || touchBlock.releasePossibleStop)
				{
					return;
				}

				// Beyond the hammer's checks, types 45 and 46 are excluded, and the sprite name
				// must contain one of "block_1_" to "block_5_".
				if (touchBlock.type == 45 ||
					 touchBlock.type == 46 ||
					 !(touchBlock.sprite.sprite.name.Contains("block_1_") ||
					 touchBlock.sprite.sprite.name.Contains("block_2_") ||
					 touchBlock.sprite.sprite.name.Contains("block_3_") ||
					 touchBlock.sprite.sprite.name.Contains("block_4_") ||
					 touchBlock.sprite.sprite.name.Contains("block_5_")))
				{
					return;
				}

				// カラーハンマーアイテム積んだらもう1回押してcancelできなくします.
				if (!colorHammerAnimeFlag)
					colorHammerBreathMove.enabled = false;

				colorHammerAnimeFlag = true;

				colorHammerButton.interactable = false;

				colorHammerCheckWindow.openFlag = false;

				// Shares the pulse counter with the hammer; each button refuses to act while the
				// other item animates.
				scaleNum = ScaleNum;

				SetColorHammerMoveAnime(touchBlock.transform.position);
			}
			else
			{
				// 押しても押さなくても一緒のため(14シーズン).
				if (resultFlag)
					useColorHammerFlag = false;
			}
		}
	}

	void SetColorHammerMoveAnime(Vector3 pos)
	{
		Vector3 worldPos = Camera.main.WorldToScreenPoint(pos);
		Vector2 tempPos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			colorHammerParentRectTrans,
			worldPos,
			uiCamera,
			out tempPos
		);

		iTween.MoveTo(colorHammerSprite, iTween.Hash(
			"x", tempPos.x,
			"y", tempPos.y,
			"islocal", true,
			"time", HammerAnimeTime,
			"easetype", iTween.EaseType.easeInOutQuad,
			"oncompletetarget", this.gameObject,
			"oncomplete", "SetColorHammerBigAnime"
		));
	}

	void SetColorHammerBigAnime()
	{
		// Loop.
		if (scaleNum > 0)
		{
			scaleNum--;

			iTween.ScaleTo(colorHammerSprite, iTween.Hash(
				"x", colorHammerSprite.transform.localScale.x * 1.6f,
				"y", colorHammerSprite.transform.localScale.y * 1.6f,
				"islocal", true,
				"time", 0.2f,
				"easetype", iTween.EaseType.easeOutBack,
				"oncompletetarget", this.gameObject,
				"oncomplete", "SetColorHammerBigAnime"
			));
		}
		else
		{
			SetColorHammerSmallAnime();
		}
	}

	void SetColorHammerSmallAnime()
	{
		iTween.ScaleTo(colorHammerSprite, iTween.Hash(
			"x", colorHammerSpriteDefaultScale.x,
			"y", colorHammerSpriteDefaultScale.y,
			"islocal", true,
			"time", HammerAnimeTime,
			"easetype", iTween.EaseType.easeInBack,
			"oncompletetarget", this.gameObject,
			"oncomplete", "colorHammerAnimeFinishMoveAnime"
		));
	}

	/// <summary>
	/// The color strike: SetSameCorlorType runs on the block before its release starts, and stock
	/// and history follow the hammer's rules.
	/// </summary>
	void colorHammerAnimeFinishMoveAnime()
	{
		Vector3 worldPos = Camera.main.WorldToScreenPoint(touchBlock.transform.position);
		Vector2 tempPos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(
			hammerParentRectTrans,
			worldPos,
			uiCamera,
			out tempPos
		);
		colorHammerParticle.transform.position = tempPos;
		colorHammerParticle.Play();

		blockManager.catchBlockPrev = touchBlock;
		blockManager.swapBlockPrev = touchBlock;
		touchBlock.SetSameCorlorType();
		touchBlock.ReleaseTweenStart();

		// 使用回数加算(実績用).
		SaveData.Instance.itemUseTotal++;
		SaveData.Instance.SetAchieveStep(AchieveManager.AchieveType.ItemUse, AchieveManager.GetStep(AchieveManager.AchieveType.ItemUse, SaveData.Instance.itemUseTotal));

		// アイテムを使う時、有料分があったら無料分を削ってから、無料分がなくなるとwebに送る.
		if (SaveData.Instance.puzzleColorHammer > 0)
		{
			SaveData.Instance.puzzleColorHammer -= 1;
			SaveData.Instance.SaveAllData();
		}
		else
		{
			SaveData.Instance.puzzleColorHammer -= 1;
			BuyManager.BuyItem(BuyManager.Category.PuzzleColorHammer, 0, 1, false);
		}

		useColorHammerFlag = false;

		// SE.
		SoundManager.PlaySe("UseHammer");

		// HST パズルゲーム履歴.
		BuyManager.SendHst(
				(int)HST.OpelHistoryServer.PuzzleColorHammer,
				WorldManager.GetStageNumberAsServer(),
				1,
				1,
				20,
				SaveData.Instance.diamond + 20,
				restTouch,
				SaveData.Instance.puzzleColorHammer + 1,
				SaveData.Instance.puzzleColorHammer
		);

		iTween.MoveTo(colorHammerSprite, iTween.Hash(
			"x", colorHammerSpriteDefaultPos.x,
			"y", colorHammerSpriteDefaultPos.y,
			"islocal", true,
			"time", HammerAnimeTime,
			"easetype", iTween.EaseType.easeInOutQuad,
			"oncompletetarget", this.gameObject,
			"oncomplete", "ColorHammerAnimeFinish"
		));
	}

	/// <summary>
	/// Spends one use; with the usual count of 1, the button stays disabled until Continue.
	/// </summary>
	void ColorHammerAnimeFinish()
	{
		colorHammerAnimeFlag = false;

		useColorHammerFlag = false;

		colorHammerButton.interactable = false;

		colorHammerBreathMove.enabled = true;
		colorHammerBreathMove.rotMoveRadius.z = 0.01f;

		colorHammmerCount--;
	}

	#endregion // ColorHammer.

	#region 

	void InitAd()
	{
		
	}

	/// <summary>
	/// Random.Range(0, 100) gives 0 to 99, so a percentage of 30 shows icons in 30 of 100 cases.
	/// Entries at indices below dispNum are activated, and nulls are skipped.
	/// </summary>
	void SetResultFooterIconAd(List<GameObject> list, int percentage, int dispNum)
	{
		if (Random.Range(0, 100) < percentage)
		{
			for (int i = 0, ie = list.Count; i < ie; i++)
			{
				if (list[i] == null)
					continue;

				if (i < dispNum)
				{
					list[i].SetActive(true);
				}
			}
		}
	}

	void ShowAd()
	{

	}

	int adDispStage = 0;
	bool adCmGet = false;
	bool adCmDiamondGet = false;
	bool adDisp = false;

	// 動画広告ウィンドウ.
	[Header("動画広告ウィンドウ")]
	int adCmCoinNum = 0;

	public void AdCmGetCoin()
	{
	}

	public void AdCmWindowClose()
	{
		
	}

	#endregion // ...

	#region Bottom

	//--------------------

	// リザルトの画面の表示.
	private void OpenClear()
	{
		// クリアSEの再生.
		SoundManager.PlaySe("StageClear");

		catClearLogo.gameObject.SetActive(false);

		// 「ハズレ」や「残りタッチ解除」の表示を終了する.
		HideTimeUp();

		// The stored stage number advances unless this is the last stage or NotUpdateFlag is set;
		// the result window still receives stageNo, the stage just played.
		int stage = WorldManager.GetStageNumber();
		int total = WorldManager.GetStageTotal();

		// ステージ挑戦回数.
		if (!StageData.NotUpdateFlag)
			SaveData.Instance.puzzleClearTotal++;
		SaveData.Instance.SetAchieveStep(AchieveManager.AchieveType.PuzzleClear, AchieveManager.GetStep(AchieveManager.AchieveType.PuzzleClear, SaveData.Instance.puzzleClearTotal));

		// 星の個数(スコアの個数で決まる).
		if (score.currentValue >= int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.Star2)))
		{
			// Stars use the same columns as scoreStar2 and scoreStar3: 3 at or above Star2, 2 at
			// or above Star1, else 1. Example: Star1 5000, Star2 8000 and score 6000 give 2 stars.
			starTotal = 3;
		}
		else if (score.currentValue >= int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.Star1)))
		{
			starTotal = 2;
		}
		else
		{
			starTotal = 1;
		}

		// A clear resets the continue bonus, so the next stage's first continue again gives 5
		// moves.
		SaveData.Instance.SetPlusContinue(0);

		if (stage != total)
		{
			if (!StageData.NotUpdateFlag)
			{
				stage += 1;
				WorldManager.SetStageNumber(stage);
			}
		}

		if (!resultWindow.isOpenResult)
			resultWindow.gameObject.SetActive(true);

		resultWindow.OpenClear(
				stageNo,
				starTotal,
				score.currentValue,
				CreateHstParams(1, starTotal, stageNo, starTotal, (int)playTime, restTouchClear, restTouchTotal, score.currentValue, continueCount, Post.PuzzleVerCode, SetColorData().ToArray())
		);

		// クリア後猫は非表示.
		if (catIcon != null)
			catIcon.gameObject.SetActive(false);
	}

	#endregion // after Clear.

	#region Star

	//--------------------
	// ゲージ関係.

	int prevScore;
	/// <summary>
	/// Fill shown on the gauge; it chases the real score ratio in steps of ratioSpeed.
	/// </summary>
	float dispRatio;
	float star1Ratio = 0f, star2Ratio = 0f;
	float star3Ratio = 1f;
	float ratioSpeed;
	/// <summary>
	/// Frames the gauge takes to catch up with a new score; Continue also passes it to the time
	/// gauge's AddTime.
	/// </summary>
	const float RatioFrame = 15f;

	[SerializeField]
	private string starSpriteName = "star_2_2";

	bool star1Tween;
	bool star2Tween;
	bool star3Tween;

	/// <summary>
	/// Stars sit on the lower half of an ellipse with radii 78 and 67, at angle π × ratio + π.
	/// Ratio 0 is the left end (-78, 0), 0.5 the bottom (0, -67) and 1 the right end (78, 0).
	/// Example: scoreStar1 3000 with scoreStar3 10000 gives 0.3, about (-45.8, -54.2). Star 3 sits
	/// at the right end.
	/// </summary>
	void InitStarGauge()
	{
		if (starGauge == null || starGaugeSprite == null || star1 == null || star2 == null || star3 == null)
			return;

		starGauge.SetActive(true);

		starGaugeSprite.fillAmount = 0f;

		const float radX = 78f, radY = 67f;
		Vector3 pos;

		star1Ratio = (float)scoreStar1 / (float)scoreStar3;

		pos = star1.transform.localPosition;
		pos.x = Mathf.Cos(Mathf.PI * star1Ratio + Mathf.PI) * radX;
		pos.y = Mathf.Sin(Mathf.PI * star1Ratio + Mathf.PI) * radY;
		star1.transform.localPosition = pos;
		star1.transform.eulerAngles = Vector3.zero;

		star2Ratio = (float)scoreStar2 / (float)scoreStar3;
		pos = star2.transform.localPosition;
		pos.x = Mathf.Cos(Mathf.PI * star2Ratio + Mathf.PI) * radX;
		pos.y = Mathf.Sin(Mathf.PI * star2Ratio + Mathf.PI) * radY;
		star2.transform.localPosition = pos;
		star2.transform.eulerAngles = Vector3.zero;

		pos = star3.transform.localPosition;
		pos.x = Mathf.Cos(Mathf.PI * star3Ratio + Mathf.PI) * radX;
		pos.y = Mathf.Sin(Mathf.PI * star3Ratio + Mathf.PI) * radY;
		star3.transform.localPosition = pos;
		star3.transform.eulerAngles = Vector3.zero;
	}

	/// <summary>
	/// The ratio of score to scoreStar3 is clamped to 0..1. On each score change the step is
	/// recomputed so the display covers the gap in 15 frames: going from 0.2 to 0.5 uses a step of
	/// 0.02.
	/// </summary>
	void UpdateStarGauge()
	{
		if (starGauge == null || starGaugeSprite == null || star1 == null || star2 == null || star3 == null
		 || starParticle1 == null || starParticle2 == null || starParticle3 == null)
			return;

		float ratio = (float)score.currentValue / (float)scoreStar3;

		if (ratio > 1f)
		{
			ratio = 1f;
		}
		else if (ratio < 0f)
		{
			ratio = 0f;
		}

		if (prevScore != score.currentValue)
		{
			ratioSpeed = (ratio - dispRatio) / RatioFrame;
			prevScore = score.currentValue;
		}

		if (dispRatio != ratio)
		{
			dispRatio += ratioSpeed;

			// This clamp stops a rise at the target. When the target is below dispRatio, one
			// step leaves dispRatio still at or above it, so the clamp sets it to the target at
			// once: a falling gauge snaps down rather than stepping.
			dispRatio = dispRatio >= ratio ? ratio : dispRatio;

			SetStarTween(starParticle1, dispRatio, star1Ratio, star1Sprite, ref star1Tween);
			SetStarTween(starParticle2, dispRatio, star2Ratio, star2Sprite, ref star2Tween);
			SetStarTween(starParticle3, dispRatio, star3Ratio, star3Sprite, ref star3Tween);

			starGaugeSprite.fillAmount = dispRatio;
		}
	}

	/// <summary>
	/// Lights a star once, when the displayed fill first reaches its ratio: the particle object is
	/// activated and the star sprite swapped, and flag keeps this from repeating.
	/// </summary>
	void SetStarTween(GameObject target, float dispRatio, float ratioStar, Image star, ref bool flag)
	{
		if (target == null)
			return;

		if (dispRatio < ratioStar || flag)
			return;

		target.SetActive(true);
		star.sprite = SpriteAtlasHolder.Instance.GetUISprite(starSpriteName);

		flag = true;
	}

	#endregion // Star.

	#region Debug

	[HeaderAttribute("星ゲージ")]
	public GameObject starGauge;
	public Image starGaugeSprite;
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;
	public Image star1Sprite;
	public Image star2Sprite;
	public Image star3Sprite;
	public GameObject starParticle1;
	public GameObject starParticle2;
	public GameObject starParticle3;

	/// <summary>
	/// The debug panel is shown only to debug users.
	/// </summary>
	void InitDebug()
	{
		debug.SetActive(WorldManager.DebugUser);
	}

	[SerializeField]
	private GameObject debug;

	bool forcing = false;

	/// <summary>
	/// Empties the mission lists and sets restTime to 1. UpdateMission re-adds an icon only when
	/// its active state changes, so icons that stay active stay out of the list; restScoreRoot is
	/// re-added while the score is below its target.
	/// </summary>
	public void ClearForcing()
	{
		forcing = true;

		timeGauge.restTime = 1f;

		missionList.Clear();
		colorMissionList.Clear();

		debug.SetActive(false);
	}

	/// <summary>
	/// Goes straight to the game-over display through Stalemate.
	/// </summary>
	public void GameOverForcing()
	{
		forcing = true;
		Stalemate();

		debug.SetActive(false);
	}

	#endregion //Debug.

	/// <summary>
	/// Builds key/value pairs for the history payload. For color i, "state" + (2i+1) carries the
	/// target and "state" + (2i+2) the released count, both two-digit: color 0 gives
	/// state01/state02 and color 4 gives state09/state10. The list has even length, as
	/// CreateHstParams requires, and is returned only when some color has a target above 0.
	/// </summary>
	List<string> SetColorData()
	{
		List<string> cDatas = new List<string>();

		bool exist = false;

		int totalLabel = 0;
		int totalRelease = 0;

		// カラーデータがあるか.
		for (int i = 0, ie = blockManager.spriteNames.Count; i < ie; i++)
		{
			if (0 < colorRestTotals[i])
			{
				exist = true;

				totalLabel = colorRestTotals[i] - blockManager.colorReleaseCounts[i];

				if (totalLabel < 0)
					totalLabel = 0;
			}
			else
			{
				totalLabel = 0;
			}

			totalRelease = blockManager.colorReleaseCounts[i];

			cDatas.Add("state" + ((i * 2) + 1).ToString("00"));
			cDatas.Add(colorRestTotals[i].ToString());

			cDatas.Add("state" + ((i * 2) + 2).ToString("00"));
			cDatas.Add(totalRelease.ToString());
		}

		return (exist ? cDatas : new List<string>());
	}

	#region Other

	/// <summary>
	/// Resumes play only outside results and when no item animation is running.
	/// </summary>
	public void StopFinishCheckWindow()
	{
		if (!resultFlag)
		{
			if (!hammerAnimeFlag && !shuffleAnime && !colorHammerAnimeFlag)
				StopFinish();
		}
	}

	#endregion // アイテム使用時.

	#region Shuffle

	//--------------------
	// シャッフル関係.

	public bool tutorialShuffle { get { return (shuffleCheckWindow.openFlag || shuffleAnime); } }

	[SerializeField]
	private Window shuffleCheckWindow;

	//--------------------

	// リセットの残量.
	[SerializeField]
	private Text restShuffleLabel;

	[SerializeField]
	private GameObject shufflePriceObject;

	/// <summary>
	/// Stock or price display like the hammer; after a use both are hidden and the button is
	/// disabled.
	/// </summary>
	void UpdateShuffle()
	{
		if (SaveData.Instance != null && SaveData.Instance.puzzleShuffle <= 0)
		{
			restShuffleLabel.transform.parent.gameObject.SetActive(false);
			shufflePriceObject.SetActive(true);
		}
		else
		{
			restShuffleLabel.transform.parent.gameObject.SetActive(true);
			restShuffleLabel.text = string.Empty + SaveData.Instance.puzzleShuffle;
			shufflePriceObject.SetActive(false);
		}

		if (shuffleUse)
		{
			shufflePriceObject.SetActive(false);
			restShuffleLabel.transform.parent.gameObject.SetActive(false);
		}

		if (shuffleButton != null)
		{
			shuffleButton.interactable = !shuffleUse;
		}
	}

	/// <summary>
	/// Refused during a result, while either hammer is armed, or while a shuffle runs. Opening the
	/// prompt stops the board; StopFinish at the end of the shuffle resumes it.
	/// </summary>
	public void OnClickShuffleButton()
	{
		if (resultFlag)
			return;

		if (useHammerFlag)
			return;

		if (useColorHammerFlag)
			return;

		if (shuffleAnime)
			return;

		if (SaveData.Instance.puzzleShuffle > 0 || BuyManager.CheckCurrency(BuyManager.Category.PuzzleShuffle, 0, 1))
		{
			shuffleCheckWindow.openFlag = true;
			blockManager.stopFlag = true;
		}
		else
		{
			if (!resultFlag)
			{
				lackWindow.CheckCurrency(0, BuyManager.GetPrice(BuyManager.Category.PuzzleShuffle));
				Stop();
			}
		}
	}

	/// <summary>
	/// Further confirms are refused once shuffleAnime is set at the start of the animation.
	/// </summary>
	public void CheckYesShuffle()
	{
		if (shuffleAnime)
			return;

		shuffleCheckWindow.openFlag = false;

		ShuffleAnimeStart();
	}

	[SerializeField]
	private UnityEngine.UI.Button shuffleButton;

	[Header("シャッフル")]
	public GameObject shuffleObject;

	/// <summary>
	/// One shuffle per play; cleared by Continue.
	/// </summary>
	bool shuffleUse = false;

	#region Animation

	private const float ShuffleMoveTime = 0.75f;

	private const float ShuffleReturnMoveTime = 0.75f;

	private const float ShuffleDelayTime = 0.02f;

	private const float ShuffleReturnDelayTime = 0.02f;

	public bool shuffleAnime = false;

	/// <summary>
	/// シャッフル アニメーション開始処理
	/// </summary>
	void ShuffleAnimeStart()
	{
		// Each color block's moveObject is tweened by minus its block's local position, staggered
		// 0.02 s per index. Only the last block's tween carries the callback, and with the largest
		// delay it ends last. Example: with 40 blocks, the last starts at 0.78 s and ends at 1.53
		// s.
		shuffleAnime = true;

		List<Block> blockList = blockManager.GetColorBlock();

		blockManager.InitHint();

		// An empty list has no tween to carry the callback, so the ending runs at once.
		if (blockList == null || blockList.Count <= 0)
			ShuffleAnimeReturnMoveEnd();

		for (int i = 0, ie = blockList.Count; i < ie; i++)
		{
			if (blockList[i] == null)
				continue;

			// ブロックの下にシャッフル漣エフェクトが出るので、ブロックのスプライトを一時的に上げる.
			blockList[i].sprite.sortingOrder = 20;
			blockList[i].hideSprite.sortingOrder = 20;

			if (i == ie - 1)
			{
				iTween.MoveTo(blockList[i].moveObject, iTween.Hash
				(
					"x", -blockList[i].transform.localPosition.x,
					"y", -blockList[i].transform.localPosition.y,
					"islocal", true,
					"time", ShuffleMoveTime,
					"delay", i * ShuffleDelayTime,
					"easetype", iTween.EaseType.easeInOutBack,
					"oncompletetarget", this.gameObject,
					"oncomplete", "ShuffleAnimeMoveEnd"
				));
			}
			else
			{
				iTween.MoveTo(blockList[i].moveObject, iTween.Hash
				(
					"x", -blockList[i].transform.localPosition.x,
					"y", -blockList[i].transform.localPosition.y,
					"islocal", true,
					"time", ShuffleMoveTime,
					"delay", i * ShuffleDelayTime,
					"easetype", iTween.EaseType.easeInOutBack
				));
			}
		}
	}

	/// <summary>
	/// シャッフル アニメーション移動終了処理（ブロック生成、移動開始）
	/// </summary>
	void ShuffleAnimeMoveEnd()
	{
		// ブロックを新規で作る.
		blockManager.CreateBlocks();

		// After CreateBlocks rebuilds the board, the new color blocks return to their rest offset
		// (0, 0) in reverse order; index 0 gets the largest delay and carries the final callback.
		List<Block> blockList = blockManager.GetColorBlock();

		int delayNum = 0;
		for (int i = blockList.Count - 1; i >= 0; i--, delayNum++)
		{
			if (blockList[i] == null)
				continue;

			if (i == 0)
			{
				iTween.MoveTo(blockList[i].moveObject, iTween.Hash
				(
					"x", 0f,
					"y", 0f,
					"islocal", true,
					"time", ShuffleReturnMoveTime,
					"delay", delayNum * ShuffleReturnDelayTime,
					"easetype", iTween.EaseType.easeInOutBack,
					"oncompletetarget", this.gameObject,
					"oncomplete", "ShuffleAnimeReturnMoveEnd"
				));
			}
			else
			{
				iTween.MoveTo(blockList[i].moveObject, iTween.Hash
				(
					"x", 0f,
					"y", 0f,
					"islocal", true,
					"time", ShuffleReturnMoveTime,
					"delay", delayNum * ShuffleReturnDelayTime,
					"easetype", iTween.EaseType.easeInOutBack
				));
			}
		}
	}

	/// <summary>
	/// シャッフル アニメーション終了処理
	/// </summary>
	void ShuffleAnimeReturnMoveEnd()
	{
		// ブロックのsortingOrderを元に戻す.
		List<Block> blockList = blockManager.GetColorBlock();
		// sortingOrder is restored from the blockManager.blockBase template rather than from a
		// saved value.
		for (int i = 0, ie = blockList.Count; i < ie; i++)
		{
			if (blockList[i] == null)
				continue;

			blockList[i].sprite.sortingOrder = blockManager.blockBase.sprite.sortingOrder;
			blockList[i].hideSprite.sortingOrder = blockManager.blockBase.hideSprite.sortingOrder;
		}

		// 使用回数加算(実績用).
		SaveData.Instance.itemUseTotal++;
		SaveData.Instance.SetAchieveStep(AchieveManager.AchieveType.ItemUse, AchieveManager.GetStep(AchieveManager.AchieveType.ItemUse, SaveData.Instance.itemUseTotal));

		// アイテムを使う時、有料分があったら無料分を削ってから、無料分がなくなるとwebに送る.
		if (SaveData.Instance.puzzleShuffle > 0)
		{
			SaveData.Instance.puzzleShuffle -= 1;
			SaveData.Instance.SaveAllData();
		}
		else
		{
			SaveData.Instance.puzzleShuffle -= 1;
			BuyManager.BuyItem(BuyManager.Category.PuzzleShuffle, 0, 1, false);
		}

		// HST パズルゲーム履歴.
		BuyManager.SendHst(
				(int)HST.OpelHistoryServer.PuzzleShuffle,
				WorldManager.GetStageNumberAsServer(),
				1,
				1,
				15,
				SaveData.Instance.diamond + 15,
				restTouch,
				SaveData.Instance.puzzleShuffle + 1,
				SaveData.Instance.puzzleShuffle
		);

		// StopFinish resumes the board stopped by OnClickShuffleButton; shuffleAnime is cleared
		// only after it, so the hammer setters and shuffle button stay refused until the very end.
		StopFinish();

		shuffleAnime = false;

		shuffleUse = true;
	}

	#endregion // Animation.

	#endregion // Shuffle.

	#region Other

	/// <summary>
	/// True while any item animation runs.
	/// </summary>
	public bool TimeGaugeStop()
	{
		return (hammerAnimeFlag || shuffleAnime || colorHammerAnimeFlag);
	}

	/// <summary>
	/// Builds a flat list alternating key and value in a fixed order: generate_id, type,
	/// total_login, clear_flag, stage_id, six user-state keys from Post.UserState(1..6), then
	/// app_ver. exParams are appended only when their count is even; an odd count drops them all,
	/// which keeps the pairs aligned.
	/// </summary>
	public static List<object> CreateHstParams(int type, int clear, int stageId, int userState1, int userState2, int userState3, int userState4, int userState5, int userState6, int verCode, params string[] exParams)
	{
		List<object> tempList = new List<object>();

		tempList.Add("generate_id");
		tempList.Add(MainManager.User.GenerateId);
		tempList.Add("type");
		tempList.Add(type);
		tempList.Add("total_login");
		tempList.Add(SaveData.Instance.totalLogin);
		tempList.Add("clear_flag");
		tempList.Add(clear);
		tempList.Add("stage_id");
		tempList.Add(stageId);
		tempList.Add(Post.UserState(1));
		tempList.Add(userState1);
		tempList.Add(Post.UserState(2));
		tempList.Add(userState2);
		tempList.Add(Post.UserState(3));
		tempList.Add(userState3);
		tempList.Add(Post.UserState(4));
		tempList.Add(userState4);
		tempList.Add(Post.UserState(5));
		tempList.Add(userState5);
		tempList.Add(Post.UserState(6));
		tempList.Add(userState6);
		tempList.Add("app_ver");
		tempList.Add(verCode);

		if (exParams != null && exParams.Length % 2 == 0)
		{
			tempList.AddRange(exParams);
		}

		return (tempList);
	}

	/// <summary>
	/// Builds the payload with CreateHstParams and posts it.
	/// </summary>
	public static void SendHstStage(int type, int clear, int stageId, int userState1, int userState2, int userState3, int userState4, int userState5, int userState6, int verCode, params string[] exParams)
	{
		List<object> tempList = CreateHstParams(type, clear, stageId, userState1, userState2, userState3, userState4, userState5, userState6, verCode, exParams);

		SendHstStage(tempList);
	}

	public static void SendHstStage(List<object> @params)
	{
		// Posts to the "InsertHstStage" history endpoint; the empty callback ignores the response.
		new JsonController<JsonBase>(Url.History("InsertHstStage"), (r) => { }, null, @params.ToArray());
	}

	/// <summary>
	/// -1 means no override; InitWindow uses a positive value once and then resets it.
	/// </summary>
	public static int DispStageNo = -1;

	#endregion // Other.
}
