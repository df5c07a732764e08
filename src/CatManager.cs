/*
 * Drives one cat sprite: it picks a motion from catMotion by MotionType, steps through that
 * motion's frames in UpdateMotion, and runs the motion's MoveAction, set by SetMoveAction, from
 * UpdateMove each frame. Touch handlers turn a held touch into a catch, a tap into a stroke
 * reaction and a drag into nothing, and CheckCollisionWall keeps the cat inside the room bounds.
 * Frames come from a per-cat sprite atlas in an asset bundle through the nested SpriteLoader, and
 * a dress-up prefab is attached as a child of the sprite. Furniture sequences reparent the cat
 * under a FurnitureManager, run timed steps and then hand it back. Initialize must run before
 * Update, since most paths read userCat and the sprite loader is created only there.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using System.Collections.Generic;
using JALNEDOR;
using System;
using System.Linq;
using CF.AssetBundle;
using UnityEngine.U2D;


public class CatManager : MonoBehaviour
{
	/// <summary>
	/// Each value is used directly as an index into catMotion, so the order here must match the
	/// order of that list. Values 0 to 42 each have an entry; Max has none and is used only as a
	/// bound, and RandomType has none and is used only as a nextMotionType marker.
	/// </summary>
	public enum MotionType
	{
		Stroke = 0,
		Eat = 1,
		WakeUp = 2,
		StrokeStomach = 3,
		DrinkWater = 4,
		Stroll = 5,
		Angry = 6,
		TouchWalk = 7,
		TouchRun = 8,
		SeeToy = 9,
		ChaseToy = 10,
		Hurdle = 11,
		FatAngry = 12,
		FatNone = 13,
		FatWalk = 14,
		Wheel = 15,
		GiveUp = 16,
		House = 17,
		Slide = 18,
		Swing = 19,
		Medicine = 20,
		FoodDish = 21,
		Toy = 22,
		Tower_Stop = 23,
		Tower_Up = 24,
		Tower_Down = 25,
		Slider_Top = 26,
		Slider_Walk = 27,
		Slider_Sliding = 28,
		Bath_1 = 29,
		Bath_2 = 30,
		Bed = 31,
		NailClippers = 32,
		Trophy = 33,
		FinishFurniture = 34,
        CharmStroke = 35,
		Catch = 36,
		None = 37,
		Look = 38,
		Walk = 39,
		Run = 40,
		Sleep = 41,
        Scratch = 42,
		Max = 43,
		RandomType = 44,
	}


	/// <summary>
	/// Per-cat override of the asset bundle version, read by GetCatAssetVersion.
	/// </summary>
	public class AssetVersion
	{
		public int catNo;
		public int version;
		public AssetVersion(int catNo, int version)
		{
			this.catNo = catNo;
			this.version = version;
		}
	}
	public const int AssetBundleVersion = 2;
	private static readonly List<AssetVersion> AssetVersionList = new List<AssetVersion>
	{
		new AssetVersion(41, 3),
		new AssetVersion(42, 3),
		new AssetVersion(51, 3)
	};
	/// <summary>
	/// Returns the version of the first matching entry that is higher than AssetBundleVersion,
	/// otherwise the default. For example, cat 41 returns 3, and a cat with no entry returns 2.
	/// </summary>
	public static int GetCatAssetVersion(int catNo)
	{
		for (int i = 0, j = AssetVersionList.Count; i < j; i++)
		{
			if (AssetVersionList[i].catNo != catNo)
			{
				continue;
			}

			// An entry that is not above the default does not end the search. The loop moves on,
			// and if nothing higher is found the default is returned.
			if (AssetVersionList[i].version > AssetBundleVersion)
			{
				return AssetVersionList[i].version;
			}
		}
		return AssetBundleVersion;
	}

	//---------------------------------------------------
	//表示
	//---------------------------------------------------
	public GameObject CatScale
	{
		// Falls back to this component's own GameObject when no separate scale object was
		// assigned. SetDefaultScale therefore always has a transform to scale.
		get
		{
			if(catScale == null) {
				catScale = gameObject;
			}
			return catScale;
		}
	}

	public SpriteRenderer catSprite;
	public SpriteRenderer heartSprite;
	public SpriteRenderer fukidasiSprite;
	public SpriteRenderer feelingSprite;
	public BoxCollider boxCollider;
	/// <summary>
	/// Initialize uses DefaultScale for userCat.size 0 and BabyScale for any other size, multiplied
	/// by sceneScale.
	/// </summary>
	public const float DefaultScale = 1f;
	public const float BabyScale = 0.75f;
	public new Camera camera;
	[SerializeField]
	private GameObject catScale;

	/// <summary>
	/// When set, Update only animates frames and sorting, and the touch, move and wall logic is
	/// skipped.
	/// </summary>
	public bool iconFlag = false;
	/// <summary>
	/// Together with iconFlag, this skips the scale and motion setup in InitOnEnable and SetInfo.
	/// </summary>
	public bool moveIconFlag = false;

	/// <summary>
	/// Update writes back the position captured at the start of the frame, undoing any movement the
	/// motion made.
	/// </summary>
	public bool posStopFlag = false;

	/// <summary>
	/// When set, the cat is driven by an animator object. UpdateMotion is skipped for non-icons,
	/// SetDirection flips animationScaleObject instead of the sprite, and Update keeps
	/// animationNormalObject at unit scale.
	/// </summary>
	public bool animationFlag = false;
	public GameObject animationScaleObject;
	public GameObject animationNormalObject;
	//---------------------------------------------------
	//なでなで音程リストアップ数
	//---------------------------------------------------
	public int strokeLoveNum = 10000;
	public int eatLoveNum = 500;
	//眠くなる用　なでたら増える数
	public const int StrokeTiredNum = 500;
	public int thisStrokeNum = 0;
	public int thisEatNum = 0;
	//---------------------------------------------
	//魅力アップ
	//---------------------------------------------
	public bool loveMax = false;

	/// <summary>
	/// Static, so this count is shared by every CatManager instance.
	/// </summary>
	static public int EatNum = -1;
	static public int LoveMaxNum = 0;
	protected static Color alphaHalf = new Color(1f, 1f, 1f, 0.5f);

	//---------------------------------------------------
	//アニメーションナンバー//アニメフレーム
	//---------------------------------------------------
	public const string ImageName = "chara_";
	/// <summary>
	/// For example, cat 5 gives "chara_5_1".
	/// </summary>
	public static string GetImageNameNGUI(int catNo)
	{
		return ImageName + catNo.ToString() + "_1";
	}
	/// <summary>
	/// One row of the motion table. changeTime is seconds per frame, and motionTime is the base
	/// duration in seconds, raised by up to half when motionTimeRandom is set. When loop is false
	/// the last frame is held. nextMotionType is where UpdateMotionTime goes when the time is up.
	/// MoveAction is filled at runtime by SetMoveAction.
	/// </summary>
	[System.Serializable]
	public class Motion
	{
		public string motionName;
		public float changeTime;
		public float motionTime;
		public bool motionTimeRandom;
		public bool loop;
		public MotionType nextMotionType;
		public List<string> spriteNameList;
		public System.Action MoveAction;
		public Animator animator;
	}
	/// <summary>
	/// This is an instance field, so each cat owns its own rows and the MoveAction delegates stored
	/// on them are not shared between cats. Rows whose motionTime is -1 get furniture actions from
	/// SetMoveAction that end through their own counters rather than through UpdateMotionTime.
	/// </summary>
	protected List<Motion> catMotion = new List<Motion>
	{
		new Motion { motionName = "なでなで", changeTime = 0.25f, motionTime = 1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_4", "_5" } },
		new Motion { motionName = "食べる", changeTime = 0.25f, motionTime = 2.5f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_8", "_9" } },
		new Motion { motionName = "起きる", changeTime = 0.5f, motionTime = 0.5f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_12" } },
		new Motion { motionName = "お腹なでなで", changeTime = 0.25f, motionTime = 1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_4", "_5" } },
		new Motion { motionName = "水飲み", changeTime = 0.25f, motionTime = 2.5f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_25", "_26" } },
		new Motion { motionName = "お散歩", changeTime = 0.25f, motionTime = 2f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_23", "_24" } },
		new Motion { motionName = "怒る", changeTime = 0.5f, motionTime = 1f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_21" } },
		new Motion { motionName = "タッチされた場所へ歩く", changeTime = 0.5f, motionTime = 1.5f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.Stroke, spriteNameList = new List<string> { "_2", "_3" } },
		new Motion { motionName = "タッチされた場所へ走る", changeTime = 0.125f, motionTime = 1.5f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.Stroke, spriteNameList = new List<string> { "_6", "_7" } },
		new Motion { motionName = "おもちゃを見てる", changeTime = 0.5f, motionTime = 2f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.SeeToy, spriteNameList = new List<string> { "_4", "_5" } },
		new Motion { motionName = "おもちゃを追いかける", changeTime = 0.125f, motionTime = 1.5f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.Stroll, spriteNameList = new List<string> { "_6", "_7" } },
		new Motion { motionName = "ハードルを飛び越える", changeTime = 0.125f, motionTime = 9999f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_7", "_6" } },
		new Motion { motionName = "満腹怒り", changeTime = 0.5f, motionTime = 1f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.FatNone, spriteNameList = new List<string> { "_21" } },
		new Motion { motionName = "満腹立ち", changeTime = 1f, motionTime = 2f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.FatWalk, spriteNameList = new List<string> { "_14" } },
		new Motion { motionName = "満腹歩き", changeTime = 0.2f, motionTime = 2f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.FatNone, spriteNameList = new List<string> { "_2", "_3" } },
		new Motion { motionName = "滑車回す", changeTime = 0.05f, motionTime = 4f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_17", "_18" } },
		new Motion { motionName = "目がまわる", changeTime = 1f, motionTime = 2f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_18" } },
		new Motion { motionName = "家に戻る", changeTime = 1f, motionTime = 9f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_10" } },
		new Motion { motionName = "滑り台を滑る", changeTime = 4f, motionTime = 4f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_24" } },
		new Motion { motionName = "ブランコ", changeTime = 1f, motionTime = 4.4f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_24" } },
		new Motion { motionName = "薬", changeTime = 2f, motionTime = 2f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.Stroke, spriteNameList = new List<string> { "_18" } },
		new Motion { motionName = "お世話(エサ皿)", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_8", "_9" } },
		new Motion { motionName = "お世話(スタンドおもちゃ)", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_17", "_18" } },
		new Motion { motionName = "お世話(キャットタワー)-止まる", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_13", "_14" } },
		new Motion { motionName = "お世話(キャットタワー)-上る", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_16" } },
		new Motion { motionName = "お世話(キャットタワー)-降りる", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_15" } },
		new Motion { motionName = "滑り台-上で立ってる", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_25", "_26" } },
		new Motion { motionName = "滑り台-歩く", changeTime = 0.4f, motionTime = 1f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_2", "_3" } },
		new Motion { motionName = "滑り台-滑ってる", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_27" } },
		new Motion { motionName = "風呂1", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_23", "_24" } },
		new Motion { motionName = "風呂2", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_4", "_5" } },
		new Motion { motionName = "お世話(猫ベッド)", changeTime = 0.75f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_10", "_11" } },
		new Motion { motionName = "お世話(爪とぎ)", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_25", "_26" } },
		new Motion { motionName = "トロフィー", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_13", "_14" } },
		new Motion { motionName = "お世話完了", changeTime = 0.25f, motionTime = 1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_4", "_5" } },
		new Motion { motionName = "魅力アップなで", changeTime = 0.25f, motionTime = -1f, motionTimeRandom = false, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_4", "_5" } },
		new Motion { motionName = "掴まれとる", changeTime = 1f, motionTime = 0f, motionTimeRandom = false, loop = false, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_22" } },
		new Motion { motionName = "立ち姿", changeTime = 1f, motionTime = 2f, motionTimeRandom = true, loop = false, nextMotionType = MotionType.RandomType, spriteNameList = new List<string> { "_1" } },
		new Motion { motionName = "きょろきょろ", changeTime = 1f, motionTime = 2f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_2" } },
		new Motion { motionName = "歩く", changeTime = 0.5f, motionTime = 1f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_2", "_3" } },
		new Motion { motionName = "走る", changeTime = 0.125f, motionTime = 1f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_6", "_7" } },
		new Motion { motionName = "眠る", changeTime = 0.75f, motionTime = 9f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.WakeUp, spriteNameList = new List<string> { "_10", "_11" } },
		new Motion { motionName = "かきかき", changeTime = 0.2f, motionTime = 2f, motionTimeRandom = true, loop = true, nextMotionType = MotionType.None, spriteNameList = new List<string> { "_23", "_24" } },
	};
	/// <summary>
	/// Exposes the same list object, not a copy, so changes made through it affect this cat's
	/// motions.
	/// </summary>
	public List<Motion> CatMotion
	{
		get
		{
			return catMotion;
		}
	}
	public MotionType motionType = MotionType.None;
	/// <summary>
	/// Index into the current motion's spriteNameList, kept within range by UpdateMotion.
	/// </summary>
	public int spriteIndex;
	/// <summary>
	/// Duration of the current motion after the random extension, recomputed in SetMoveAction on
	/// every motion change.
	/// </summary>
	public float motionTime;
	public float motionTimer = 0f;//　経過時間 
	/// <summary>
	/// Scratch timer shared by Look, Eat, House, the tower, the slider and the bath. Some of these
	/// count it up and others count it down.
	/// </summary>
	public float motionDeltaTimer;
	public float prevMotionTimer;
	public float changeTimer = 0f;//　経過時間 
	public Vector3 velocity;//毎フレームの速度
	public int effectId;

	[SerializeField]
	private float sceneScale = 1f;
	public float Scale = 1f;
	/// <summary>
	/// Setting this reapplies SetDefaultScale, so the transform scale and catScaleHalf follow the
	/// new value at once.
	/// </summary>
	public float scale
	{
		get
		{
			return Scale;
		}
		set
		{
			this.Scale = value;
			SetDefaultScale();
		}
	}

	public bool catchFlag = false;
	public bool bedSleepFlag = false;
	public bool toyFlag = false;
	public bool toySeeFlag = false;
	public bool hurdleFlag = false;
	public bool drinkWaterFlag = false;
	public bool wheelFlag = false;
	public bool fatFlag = false;
	public int fatCount = 0;
	public bool slideFlag = false;
	public bool swingFlag = false;
	public float dangleJumpTimer = 0.0f;

	public UserCatData userCat;
	/// <summary>
	/// The order matters. Setting scale first sizes the transform. InitOnEnable then sets the
	/// motion, but ChangeSprite does nothing until SetInfo has created the sprite loader, so the
	/// first frame is actually requested in SetInfo. The dress effect is attached last.
	/// </summary>
	public void Initialize(UserCatData userCat)
	{
		this.userCat = userCat;
		scale = sceneScale * (userCat.size == 0 ? DefaultScale : BabyScale);
		InitOnEnable();
		SetInfo();
		InitializeCatEffect();
	}
	public float catPosZ = 0f;
	private float catScaleX;
	private float catDefaultScaleX;

	private Vector3 pos;
	private Vector3 scl;

	public bool furnitureAnimationFlag = false;

	private SpriteLoader _spriteLoader;

	protected bool visitMode = false;

	private bool _initialize = false;

	void SetInfo()
	{
		// Guards against running twice, so the loader and visitMode are created only once per
		// component even if Initialize is called again.
		if (_initialize)
		{
			return;
		}
		_initialize = true;
		_spriteLoader = new SpriteLoader(SaveData.AssetBundle, AssetBundleVersion, catSprite);
		_spriteLoader.Load(SpriteName, userCat.catNo);
		visitMode = FriendWindow.IsVisit;
		DeleteVisitor();
		if (!iconFlag)
		{
			ChangeAtlas(userCat.catNo, userCat.identity);
			if (!moveIconFlag && !furnitureAnimationFlag)
			{
				SetDefaultScale();
				// Resetting to None first means a random pick of None counts as the same motion in
				// ChangeMotion, so the frame index and frame timer are not reset.
				motionType = MotionType.None;
				ChangeMotionRandom();
			}
			// Clamps the starting position into the room bounds.
			CheckCollisionWall();
		}
	}

	protected Vector3 beforePos;

	[SerializeField]
	public bool tileCheckFlag = true;


	/// <summary>
	/// Icons get their atlas and either a fixed None motion (under an animator) or a random one.
	/// Non-icon cats go through InitStationary to return to the idle motion. In every case the
	/// current local z is recorded for use while the cat is held.
	/// </summary>
	private void InitOnEnable()
	{
		if (iconFlag)
		{
			ChangeAtlas(userCat.catNo, userCat.identity);
			if (!moveIconFlag)
			{
				SetDefaultScale();
				if (animationFlag)
				{
					ChangeMotion(MotionType.None);
				}
				else
				{
					ChangeMotionRandom();
				}
			}
		}
		else if (!moveIconFlag)
		{
			InitStationary();
		}
		SetDefaultPosZ();
	}

	private void SetDefaultPosZ()
	{
		// SetCatchPosition uses twice this value as the z of a held cat.
		catPosZ = gameObject.transform.localPosition.z;
	}

	/// <summary>
	/// Caches the sprite's pixel width from the first sprite that is present. Until then
	/// catDefaultScaleX stays 0, and so does catScaleHalf.
	/// </summary>
	public void SetDefaultScale()
	{
		if (catDefaultScaleX == 0 && catSprite.sprite != null)
		{
				catDefaultScaleX = catSprite.sprite.rect.width;
		}
		catScaleX = catDefaultScaleX;

		scl = Vector3.one * scale;
		CatScale.transform.localScale = scl;

		// Half the scaled width, subtracted from the right wall only. For example, width 100 at
		// scale 0.75 gives 37.5, so with WallX 225 the right limit is 187.5.
		catScaleHalf = catDefaultScaleX * scale * 0.5f;

		if(boxCollider != null && iconFlag) {
			// The icon collider is the sprite width divided by scale on x and y, with zero depth.
			// For example, 100 / 0.75 gives about 133.3.
			scl = Vector3.one * (catDefaultScaleX / scale);
			scl.z = 0;
			boxCollider.size = scl;
		}
	}

	private void Init(bool differentMotion)
	{
		// The duration timer always restarts. The frame index and frame timer restart only for a
		// different motion, so re-entering the same motion continues its animation.
		motionTimer = 0f;    // 経過時間 *（秒）
		animeFlag = true; //ここらへんはフレーム数に対して細かく調整したい場合に使う処理なので最後まで実装しない
		if(differentMotion) {
			spriteIndex = 0;
			changeTimer = 0f;
		}
		ChangeSprite();
		// Must follow the motionType change, because it reads the new row to set motionTime, the
		// flags and the MoveAction.
		SetMoveAction();
	}

	protected virtual void Update()
	{
		if(animationFlag) {
			// Keeps the normal object at unit scale while copying only the horizontal flip of the
			// animation scale object.
			if(animationNormalObject != null && animationScaleObject != null)
			{
				scl = Vector3.one;
				if(animationScaleObject.transform.localScale.x < 0)
				{
					scl.x = -scl.x;
				}
				animationNormalObject.transform.localScale = scl;
			}
		}

		// Captured before any movement so posStopFlag can restore it after UpdateMove.
		beforePos = this.transform.localPosition;

		if (iconFlag)//アイコンだったら往復するだけ
		{
			UpdateMotion ();
			SetSortingOrder ();
		}
		else
		{
			UpdateCityStroke();
			if (catchFlag)
			{
				UpdateCatch();
				// A held cat is kept upright and re-sorted every frame while it follows the
				// finger.
				transform.localEulerAngles = Vector3.zero;
				CatTileCheck ();
			}
			else
			{
				UpdateMove();
				UpdateHeart();
				// Under an animator the animator provides the frames, so frame stepping is
				// skipped.
				if(!animationFlag) {
					UpdateMotion();
				}
				if(posStopFlag) {
					transform.localPosition = beforePos;
				}
				SetSortingOrder ();
				// During a furniture sequence the cat is placed in the furniture's local space, so
				// the room bounds are not applied.
				if (!furnitureAnimationFlag) {
					CheckCollisionWall();
				}

			}
		}
	}

	protected virtual void SetSortingOrder()
	{
		// Normal cats get their order from the tile check. During a furniture sequence
		// tileCheckFlag is off and the sprite copies the furniture's sorting order instead. Either
		// way the dress effect is then matched to the cat.
		if (tileCheckFlag)
		{
			CatTileCheck ();
		}
		else
		{
			if(furnitureAnimationFlag) {
				catSprite.sortingOrder = animationFurniture.stationaryMove.furnitureSortingOrder;
			}
			UpdateCatEffectOrder();
		}
	}

	protected void CatTileCheck()
	{
		//描画順
		StationaryMove.TileCheck (gameObject, null, catSprite, null, null, catchFlag, false, false);
		UpdateCatEffectOrder();
	}


	//---------------------------------------------------
	//ステータス
	//---------------------------------------------------
	protected void UpdateMotion()
	{
		// Advances frames on a per-motion interval. For a non-looping motion that reaches its last
		// frame, changeTimer is set to changeTime, which fails the outer check from then on and
		// freezes the frame. For example, WakeUp has one frame: after 0.5 s the index becomes 1,
		// is clamped back to 0, and stepping stops.
		int val = (int)motionType;
		if(animeFlag && changeTimer < catMotion[val].changeTime)//　経過時間（tが、指定した時間以上になったら実行
		{
			changeTimer += Time.deltaTime;
			if(changeTimer >= catMotion[val].changeTime)
			{
				spriteIndex++;
				// The timer restarts at 0 rather than keeping the overshoot, so slow frames
				// stretch the animation slightly.
				changeTimer = 0;
				if(spriteIndex >= catMotion[val].spriteNameList.Count)
				{
					if(catMotion[val].loop)
					{
						spriteIndex = 0;
					}
					else
					{
						spriteIndex = catMotion[val].spriteNameList.Count - 1;
						changeTimer = catMotion[val].changeTime;
					}
				}
				ChangeSprite();
			}
		}
	}

	public void ChangeMotion()
	{
		// Restarts the current motion's timer and action without resetting frames, playing a sound
		// or touching the animator.
		Init(false);
	}

	public void ChangeMotion(MotionType motionType)
	{
		// Computed before the assignment below. It decides whether Init resets the frame index.
		bool flag = this.motionType != motionType;

		CheckSound(motionType);

		this.motionType = motionType;
		Init(flag);
		ChangeAnimator();
	}

	/// <summary>
	/// Hook for subclasses to switch an animator. The base version does nothing.
	/// </summary>
	protected virtual void ChangeAnimator()
	{
	}

	void CheckSound(MotionType motionType)
	{
		switch(motionType)
		{
			case MotionType.WakeUp: SoundManager.PlaySe ("WakeUp");break;
		}
	}

	public virtual void ChangeMotionRandom()
	{
		// The integer Range excludes its upper bound, so this picks from 37 to 42: None, Look,
		// Walk, Run, Sleep or Scratch.
		MotionType type = (MotionType)UnityEngine.Random.Range((int)MotionType.None, (int)MotionType.Max);
		ChangeMotion(type);
	}
	public void ChangeMotionNext()
	{
		// Steps to the next enum value. Past the last table entry it wraps to the idle motion for
		// the current fat state. For example, Scratch (42) plus one is 43, which wraps to None, or
		// to FatNone when fatFlag is set.
		int val = (int)motionType + 1;
		if(val >= (int)MotionType.Max) {
			if(!fatFlag) {
				val = (int)MotionType.None;
			} else {
				val = (int)MotionType.FatNone;
			}
		}
		ChangeMotion((MotionType)val);
	}

	public void ChangeAtlas(int catNo, int identityNo)
	{
		// Writes the new numbers into userCat, which SpriteName reads when the next frame is
		// requested.
		userCat.catNo = catNo;
		userCat.identity = identityNo;
        ChangeSprite();
	}

	/// <summary>
	/// Shows a random cat that is in use, at scale 1. If none is in use, it loads the current frame
	/// of cat 1 directly through the loader. Returns whether any in-use cat existed.
	/// </summary>
	public bool ChangeCatCage()
	{
		int catNo = 1;
		int identity = 0;

		scale = 1f;
		List<UserCatData> userCatDataList = SaveData.Instance.GetUserCatDataFromUseFlag(UseFlag.Use);
		if (userCatDataList.Count > 0) {
			var n = UnityEngine.Random.Range (0, userCatDataList.Count);
			SetCat(userCatDataList[n], false);
			catNo = userCat.catNo;
			identity = userCat.identity;
			ChangeAtlas (catNo, identity);
		} else if (_spriteLoader != null) {
			// Builds the same name shape as SpriteName, but for cat 1, because userCat has not
			// been replaced.
			_spriteLoader.Load(ImageName + catNo + catMotion[(int)motionType].spriteNameList[spriteIndex], catNo);
		}
		return userCatDataList.Count > 0;
	}

	public static bool CheckCageCat(int cageNo, int catNo, int identityNo)
	{
		List<UserCatData> userCatDataList = SaveData.Instance.GetUserCatDataFromUseFlag(UseFlag.Use);
		// Linear search over in-use cats, skipping null entries. A match needs both catNo and
		// identity.
		for (int i = 0, j = userCatDataList.Count; i < j; i++) {
			if (userCatDataList [i] == null) {
				continue;
			}
			if (userCatDataList [i].catNo == catNo && userCatDataList [i].identity == identityNo) {
				return true;
			}
		}
		return false;
	}

	public void ChangeInfo(int strokeNum, int eatNum, int needStrokeNum, int needEatNum)
	{
	}
		
	/// <summary>
	/// Replaces the cat data and resets scale to 1. With change set, it also requests the new atlas
	/// frame and reapplies scale with the current sprite width.
	/// </summary>
	public void SetCat(UserCatData item, bool change)
	{
		userCat = item;
		scale = 1f;
		if (change)
		{
			ChangeAtlas(userCat.catNo, userCat.identity);
			SetDefaultScale();
		}

	}

	public string SpriteName
	{
		get
		{
			// Atlas prefix, cat number and frame suffix. For example, cat 5 in Walk at index 1
			// gives "chara_5_3".
			return CatManager.ImageName + userCat.catNo + catMotion[(int)motionType].spriteNameList[this.spriteIndex];
		}
	}

	public void ChangeSprite()
	{
		// Nothing is requested before SetInfo has created the loader.
		if (_spriteLoader == null)
		{
			return;
		}
		_spriteLoader.Load(SpriteName, userCat.catNo);
	}

	/// <summary>
	/// Loads one cat's sprite atlas from an asset bundle, caches it and assigns frames to one
	/// SpriteRenderer. Only the most recently requested frame name is kept, and it is applied when
	/// a load completes.
	/// </summary>
	public class SpriteLoader : IAssetBundleLoadEvent
	{
		public SpriteRenderer SpriteRenderer { get; private set; }
		public string Url { get; private set; }
		public int Version { get; private set; }
		public string SpriteName { get; private set; }
		public SpriteAtlas spriteAtlas { get; private set; }
		public string SpriteAtlasName { get; private set; }

		public SpriteLoader(string url, int version, SpriteRenderer spriteRenderer)
		{
			this.Url = url;
			this.Version = version;
			this.SpriteRenderer = spriteRenderer;
		}
		public void Load(string spriteName, int catNo)
		{
			// Stored first, so when a bundle load finishes, CommonResult shows the latest frame
			// asked for and not the one that started the load.
			SpriteName = spriteName;
			// A cached atlas counts only if its asset name equals the prefix plus the cat number.
			// Otherwise the bundle is requested under that name, using the per-cat version from
			// GetCatAssetVersion.
			if (spriteAtlas == null || spriteAtlas.name != ImageName + catNo.ToString())
			{
				SpriteAtlasName = ImageName + catNo.ToString();
				AssetBundleLoaderManager.LoadAssetBundleFromCacheOrDownload(this, Url + SpriteAtlasName, GetCatAssetVersion(catNo));
			}
			else
			{
				// With the atlas already cached, the frame is set at once without any bundle
				// request.
				SpriteRenderer.sprite = spriteAtlas.GetSprite(spriteName);
			}
		}
		public void OnStart(AssetBundleLoader assetBundleLoader)
		{
		}
		public void OnStop(AssetBundleLoader assetBundleLoader)
		{
		}
		public void OnLoading(AssetBundleLoader assetBundleLoader, float currentProgress, float deltaProgress, float time)
		{
		}
		public void OnSuccess(AssetBundleLoader assetBundleLoader)
		{
			// Success and failure share one path, so a failed load still leaves the fallback
			// sprite on the renderer.
			CommonResult(assetBundleLoader);

		}
		public void OnFailure(AssetBundleLoader assetBundleLoader, string error)
		{
			CommonResult(assetBundleLoader);
		}

        private void CommonResult(AssetBundleLoader assetBundleLoader)
        {
            Sprite sprite = null;
            string emptyPath = "Sprite/Utility/empty";
            // Any missing loader, bundle or renderer leads to the empty fallback sprite from
            // Resources.
            if (assetBundleLoader == null || assetBundleLoader.AssetBundle == null || SpriteRenderer == null)
            {
                sprite = Resources.Load<Sprite>(emptyPath);
            }
            else
            {
                // The atlas asset inside the bundle must have the same name as the bundle suffix.
                // Once stored, later Load calls for this cat hit the cache.
                this.spriteAtlas = assetBundleLoader.AssetBundle.LoadAsset<SpriteAtlas>(SpriteAtlasName);
                if (spriteAtlas == null)
                {
                    sprite = Resources.Load<Sprite>(emptyPath);
                }
                else
                {
                    sprite = spriteAtlas.GetSprite(SpriteName);
                }
            }
            if (SpriteRenderer != null)
            {
                SpriteRenderer.sprite = sprite;
            }
        }
	}

	private bool animeFlag = true;
	/// <summary>
	/// A random motion may last up to 50% longer than its base time.
	/// </summary>
	private const float RandomMotionTimeRatio = 0.5f;

	private const float MaxSpeedX = 25f;
	private const float MaxSpeedY = 25f;
	/// <summary>
	/// SetRandomVelocity draws from minus these to plus the maxima, then pushes the value away from
	/// zero by the Min value.
	/// </summary>
	private const float MinSpeedX = 25f;
	private const float MinSpeedY = 25f;
	/// <summary>
	/// Touch targets farther than this in local units make the cat run instead of walk.
	/// </summary>
	protected const float DistanceRun = 300f;
	private const float MaxRunVelocity = 450f;
	private const float FatWaklSpeed = 50f;
	/// <summary>
	/// Number of flips spread over one Look motion.
	/// </summary>
	private const float LookNum = 4f;
	public const float DepthMax = 100f;
	private Touch touch;
	/// <summary>
	/// Room bounds in parent-local units used by CheckCollisionWall. x is checked against minus and
	/// plus WallX.
	/// </summary>
	public float WallX = 225;//壁の位置
	public float WallT = 120;//壁の位置
	public float WallB = -300;//壁の位置
	public float catScaleHalf = 1f;
	public bool nonWall = false;
	public float TutorialWallT = 120;//壁の位置
	public float TutorialWallB = -300;//壁の位置

	protected void UpdateMove()
	{
		int val = (int)motionType;
		// Motions with no action neither advance motionTimer nor end by themselves here.
		if(catMotion[val].MoveAction != null)
		{
			// The previous value lets UpdateWalkRun cut the final step short so movement stops
			// exactly at motionTime.
			prevMotionTimer = motionTimer;
			motionTimer += Time.deltaTime;    // 経過時間 
			catMotion[val].MoveAction();
		}
	}

	public void SetMoveAction()
	{
		int val = (int)motionType;
		motionTime = catMotion[val].motionTime;
		if(catMotion[val].motionTimeRandom)
		{
			// For example, Eat has a base of 2.5 with the random flag, so it lasts from 2.5 to
			// 3.75 s.
			motionTime += UnityEngine.Random.Range (0f, motionTime * RandomMotionTimeRatio);
		}
		toyFlag = (motionType == MotionType.Stroll);
		toySeeFlag = (motionType == MotionType.SeeToy || motionType == MotionType.ChaseToy);
		drinkWaterFlag = (motionType == MotionType.DrinkWater);
		// Leaving the sleep states restores the collider and sprite that bed sleep had turned off.
		if (bedSleepFlag && motionType != MotionType.Sleep && motionType != MotionType.WakeUp) {
			bedSleepFlag = false;
			boxCollider.enabled = true;
			catSprite.enabled = true;
		}

		switch(motionType)
		{
			case MotionType.WakeUp:
			case MotionType.Stroll:
			case MotionType.Angry:
			case MotionType.SeeToy:
			case MotionType.Hurdle:
			case MotionType.FatAngry:
			case MotionType.FatNone:
			case MotionType.Wheel:
			case MotionType.GiveUp:
			case MotionType.Slide:
			case MotionType.Swing:
			case MotionType.Medicine:
			case MotionType.FinishFurniture:
			case MotionType.None:
			case MotionType.Sleep:
			case MotionType.Scratch:
				catMotion[val].MoveAction = UpdateMotionTime;
				break;
			case MotionType.Stroke:
			case MotionType.StrokeStomach:
				// Strokes start the heart tween as soon as they begin.
				HeartTweenStart();
				catMotion[val].MoveAction = UpdateMotionTime;
				break;
			case MotionType.Eat:
				catMotion[val].MoveAction = UpdateEat;
				break;
			// No action is assigned here, so this row keeps whatever MoveAction it already holds.
			case MotionType.DrinkWater:
				break;
			case MotionType.Look:
				catMotion[val].MoveAction = UpdateLook;
				break;
			case MotionType.Walk:
				catMotion[val].MoveAction = UpdateWalkRun;
				SetRandomVelocity(1f);
				break;
			case MotionType.FatWalk:
				catMotion[val].MoveAction = UpdateWalkRun;
				// FatWalk's setup immediately changes to Sleep and clears the fat state, so a
				// change to FatWalk ends in Sleep.
				SetVelocityBed();
				break;
			case MotionType.Run:
				catMotion[val].MoveAction = UpdateWalkRun;
				SetRandomVelocity(4f);
				break;
			case MotionType.TouchWalk:
			case MotionType.TouchRun:
			case MotionType.ChaseToy:
				// Velocity is not set here. Touch motions keep the velocity set by
				// SetTouchVelocity before ChangeMotion, and ChaseToy keeps whatever velocity was
				// last set.
				catMotion[val].MoveAction = UpdateWalkRun;
				break;
			case MotionType.House:
				catMotion[val].MoveAction = UpdateBedSleep;
				break;
			case MotionType.Bed:
				catMotion[val].MoveAction = UpdateCare1;
				break;
			case MotionType.Toy:
				catMotion[val].MoveAction = UpdateToy;
				break;
			case MotionType.FoodDish:
				catMotion[val].MoveAction = UpdateFoodDish;
				break;
			case MotionType.Tower_Stop:
			case MotionType.Tower_Up:
			case MotionType.Tower_Down:
				catMotion[val].MoveAction = UpdateTower;
				break;
			case MotionType.Slider_Top:
			case MotionType.Slider_Walk:
			case MotionType.Slider_Sliding:
				catMotion[val].MoveAction = UpdateSlider;
				break;
			case MotionType.NailClippers:
				catMotion[val].MoveAction = UpdateCare5;
				break;
			case MotionType.Bath_1:
			case MotionType.Bath_2:
				catMotion[val].MoveAction = UpdateBath;
				break;
			case MotionType.Trophy:
				catMotion[val].MoveAction = UpdateTrophy;
				break;
			default:
				catMotion[val].MoveAction = null;
				break;
		}
	}

	private void SetRandomVelocity(float multiple)
	{
		// Float Range includes both ends, so each axis starts in -25 to 25.
		velocity = new Vector3(UnityEngine.Random.Range(-MinSpeedX, MaxSpeedX), UnityEngine.Random.Range (-MinSpeedY, MaxSpeedY), 0f);
		// Shifts nonzero values away from zero by MinSpeedX, so a speed is between 25 and 50. For
		// example, 10 becomes 35, and at scale 0.75 a Walk moves at 26.25 per second while a Run
		// (×4) moves at 105.
		if(velocity.x > 0)
		{
			velocity.x = velocity.x + MinSpeedX;
		}
		else if(velocity.x < 0)
		{
			velocity.x = velocity.x - MinSpeedX;
		}
		if(velocity.y > 0)
		{
			velocity.y = velocity.y + MinSpeedY;
		}
		else if(velocity.y < 0)
		{
			velocity.y = velocity.y - MinSpeedY;
		}
		velocity *= multiple * scale;
		SetDirection(velocity.x);
	}

	public virtual void SetTouchVelocity(Vector3 worldPos, bool checkLoveMax = false)
	{
		// While a press is being tracked for catching, the cat does not walk toward taps.
		if (touchDownFlag) {
			return;
		}
		Vector3 catPos = gameObject.transform.localPosition;
		// Converts the world point to this object's parent-local space by moving the object there,
		// reading localPosition and moving it back. The cat's own z is kept.
		gameObject.transform.position = worldPos;
		worldPos = gameObject.transform.localPosition;
		worldPos.z = catPos.z;
		gameObject.transform.localPosition = catPos;
		MotionType motionType;
		float distance = Vector3.Distance(worldPos, catPos);
		pos = worldPos - catPos;

		if(distance > DistanceRun)
		{
			motionType = MotionType.TouchRun;
		}
		else
		{
			motionType = MotionType.TouchWalk;
		}
		// Both touch motions last 1.5 s, so dividing the offset by that makes the cat arrive
		// exactly as the motion ends and then go to Stroke. For example, an offset of (450, 0) is
		// over 300, so it runs at 300 per second.
		velocity = pos / catMotion[(int)motionType].motionTime;
		SetDirection(velocity.x);


		ChangeMotion(motionType);
	}

	public void SetVelocityBed()
	{
		ChangeMotion(MotionType.Sleep);
		fatFlag = false;
		fatCount = 0;
	}

	public void SetDirection(float velX)
	{
		// Moving right gives a negative x scale and anything else gives a positive one. The
		// animator path applies this to animationScaleObject and the sprite path uses SetReverce.
		if(animationFlag) {
			if(animationScaleObject != null) {
				scl = animationScaleObject.transform.localScale;
				if(velX > 0)
				{
					scl.x = -Mathf.Abs(scl.x);
				}
				else
				{
					scl.x = Mathf.Abs(scl.x);
				}
				animationScaleObject.transform.localScale = scl;
			}
		} else {
			SetReverce(velX > 0);
		}
	}

	private void UpdateMotionTime()
	{
		int val = (int)motionType;
		// motionTimer is reset by Init inside ChangeMotion, so this runs once per motion. A
		// furniture start also changes the motion and resets it.
		if(motionTimer >= motionTime)
		{
			// Only the idle None row uses RandomType. With posStopFlag the cat picks a random
			// motion directly. Otherwise it first tries to start a nearby furniture sequence and
			// picks a random motion only if none starts.
			if(catMotion[val].nextMotionType == MotionType.RandomType) {
				if(posStopFlag) {
					ChangeMotionRandom();
				} else if (!CheckFurnitureAniimation ()) {
						ChangeMotionRandom();
				}
			} else {
				ChangeMotion(catMotion[val].nextMotionType);
			}
		}
	}
	private void UpdateLook()
	{
		motionDeltaTimer += Time.deltaTime;    // 経過時間 
		// Flips the sprite four times per Look. For example, a Look of 2.4 s flips every 0.6 s.
		if(motionDeltaTimer >= motionTime / LookNum)
		{
			SetReverce();
			motionDeltaTimer = 0;
		}
		UpdateMotionTime();
	}

	private void UpdateWalkRun()
	{
		float deltaTime = Time.deltaTime;
		pos = gameObject.transform.localPosition;
		// On the last frame only the time left until motionTime is applied. For example, with
		// motionTime 1.5 and a previous timer of 1.45, the step uses 0.05 s, so the cat stops at
		// velocity × 1.5 from its start.
		if (motionTimer >= motionTime) {
			deltaTime = motionTime - prevMotionTimer;
		}
		pos += velocity * deltaTime;
		gameObject.transform.localPosition = pos;
		UpdateMotionTime();
	}

	private void UpdateEat()
	{
		motionDeltaTimer += Time.deltaTime;    // 経過時間
		// Plays the eating sound every 0.6 s while the motion lasts.
		if (motionDeltaTimer >= 0.6f)
		{
			SoundManager.PlaySe("EatFood");
			motionDeltaTimer = 0;
		}
		UpdateMotionTime();
	}

	private void UpdateBedSleep()
	{
		motionDeltaTimer += Time.deltaTime;    // 経過時間 
		UpdateMotionTime();
	}
	
	protected void UpdateCatch()
	{
		pos = Vector3.zero;
		bool checkTouch = false;
		// Follows the first touch only. With no touch the cat is released through InitStationary.
		if (Input.touchCount > 0)
		{
			touch = Input.GetTouch(0);
			pos = touch.position;
			checkTouch = true;
		}
		if(checkTouch)
		{
			SetCatchPosition(pos);
		}
		else
		{
			InitStationary();
		}
		CheckCollisionWall();//画面外へ行かないように
	}

	protected virtual void SetCatchPosition(Vector3 touchPos)
	{
		// The screen point is converted with the assigned camera and then into the parent's local
		// space.
		Vector3 worldPos = camera.ScreenToWorldPoint (touchPos);
		worldPos = transform.parent.InverseTransformPoint (worldPos);
		gameObject.transform.localPosition = worldPos;
		touchPos = gameObject.transform.localPosition;
		// The held cat is pushed to twice its resting z. For example, z -5 becomes -10.
		touchPos.z = catPosZ * 2f;
		gameObject.transform.localPosition = touchPos;
	}

	public void CheckCollisionWall()
	{
		// Skipped when walls are disabled, or while a visitor cat walks or runs to a touch target,
		// so such a cat can move while still outside the bounds.
		if (nonWall || CheckVisitorEntry ()) {
			return;
		}
		pos = gameObject.transform.localPosition;
		if(pos.x <= -WallX)
		{
			pos.x = -WallX;
		}
		else if(pos.x >= (WallX - catScaleHalf))
		{
			pos.x = (WallX - catScaleHalf);
		}
		// The tutorial has its own vertical bounds. x uses the same walls in both cases.
		if (MainTutorial.IsTutorial)
		{
			if (pos.y <= TutorialWallB)
			{
				pos.y = TutorialWallB;
			}
			else if (pos.y >= TutorialWallT)
			{
				pos.y = TutorialWallT;
			}
		}
		else 
		{
			if(pos.y <= WallB)
			{
				pos.y = WallB;
			}
			else if(pos.y >= WallT)
			{
				pos.y = WallT;
			}
		}
		gameObject.transform.localPosition = pos;
	}

	protected virtual void TouchEventStationary()
	{
		// Any condition that blocks catching resets the hold timer, so the hold must be unbroken.
		if (catchFlag || hurdleFlag || !touchDownFlag || furnitureAnimationFlag)
		{
			count = 0;
			return;
		}
		count += Time.deltaTime;
		// Holding for 0.5 s of accumulated frame time turns the press into a catch.
		if (count >= CatchLimit)
		{
			SetStationary();
		}
	}

	protected virtual void SetStationary()
	{
		count = 0f;
		if (!iconFlag)
		{
			catchFlag = true;
			ChangeMotion(MotionType.Catch);
			SoundManager.PlaySe("AnimalCatch");
		}
	}

	/// <summary>
	/// Releases a held cat. The release sound plays only if it was actually held. The cat returns
	/// to the idle motion for its fat state unless a furniture sequence owns the motion.
	/// </summary>
	protected virtual void InitStationary()
	{
		count = 0f;
		if (!iconFlag)
		{
			if (catchFlag)
			{
				SoundManager.PlaySe("AnimalRelease");
			}
			catchFlag = false;
			if(!furnitureAnimationFlag) {
				if(!fatFlag) {
					ChangeMotion(MotionType.None);
				} else {
					ChangeMotion(MotionType.FatNone);
				}
			}
		}
	}

	protected void CancelStationary(bool forceStroke = false)
	{
		count = 0f;
		if(!iconFlag)
		{
			SetStroke(forceStroke);
		}
	}

	void OnDisable()
	{
		// Keeps a disabled cat from staying in the caught state.
		InitStationary();
	}

	protected virtual void TouchEventDown()
	{
		// While a stroke-like or busy motion plays, a new press is ignored.
		if (CheckStroke())
		{
			return;
		}
		// A press first triggers the stroke reaction, and touchDownFlag then starts the hold timer
		// toward a catch.
		CancelStationary();
		touchDownFlag = true;
	}

	protected virtual void TouchEventMove()
	{
		// Ignored while this or any listed cat is held, or during busy motions. Otherwise a drag
		// clears touchDownFlag, which stops the hold from becoming a catch.
		if (catchFlag || CheckCatchAll() || CheckStroke())
		{
			return;
		}
		touchDownFlag = false;
	}

	protected virtual void TouchEventUp()
	{
		if (CheckStroke())
		{
			return;
		}
		InitStationary();
		touchDownFlag = false;
	}

	protected float count = 0;
	protected const float CatchLimit = 0.5f;
	public bool touchDownFlag = false;//魅力アップタッチ位置確認用
	public List<CatManager> catManagerList;
	/// <summary>
	/// True if any active cat in the shared list is being held. A null list counts as none.
	/// </summary>
	public bool CheckCatchAll()
	{
		if (catManagerList == null) {
			return false;
		}
		for (int i = 0; i < catManagerList.Count; i++) {
			if (catManagerList[i].gameObject.activeInHierarchy && catManagerList[i].catchFlag) {
				return true;
			}
		}
		return false;
	}

	private const int angryRate = 10;

	private void SetStroke(bool forceStroke = false)
	{
		// Clears the held state and any tint before choosing a reaction from the current motion.
		catchFlag = false;
		catSprite.color = Color.white;

		// A sleeping cat wakes, a fat or interrupted eating or drinking cat gets angry, and a cat
		// already in Stroke gets no new reaction.
		if (motionType == MotionType.Sleep)
		{
			ChangeMotion(MotionType.WakeUp);
		}
		else if(motionType == MotionType.FatNone || motionType == MotionType.FatWalk) {
			ChangeMotion(MotionType.FatAngry);
			SoundManager.PlaySe("Cry");
		}
		else if(motionType == MotionType.Eat){
			if(!fatFlag) {
				ChangeMotion(MotionType.Angry);
            } else {    
				ChangeMotion(MotionType.FatAngry);
			}
			SoundManager.PlaySe("Cry");
		}
		else if(motionType == MotionType.DrinkWater){
			if(!fatFlag) {
				ChangeMotion(MotionType.Angry);
			} else {
				ChangeMotion(MotionType.FatAngry);
			}
			SoundManager.PlaySe("Cry");
		}
		else if(motionType != MotionType.Stroke) {
			// In visit mode, touches cause no stroke reaction here.
			if (visitMode) {
				return;
			}
			SetStrokeAction(forceStroke);
		}
	}

	protected virtual void SetStrokeAction(bool forceStroke = false)
	{
		// The stroke sound plays even when a furniture sequence prevents the motion change.
		SoundManager.PlaySe("Stroke");
		if(furnitureAnimationFlag)
		{
			return;
		}
		if (forceStroke)
		{
			ChangeMotion(MotionType.Stroke);
			SoundManager.PlaySe("StrokeCry");
		}
		else
		{
			// Range(0, 100) yields 0 to 99, so values 0 to 9 make 10 of 100 outcomes angry.
			if (UnityEngine.Random.Range(0, 100) < angryRate)
			{
				ChangeMotion(MotionType.Angry);
				SoundManager.PlaySe("StrokeAngry");
			}
			else
			{
				ChangeMotion(MotionType.Stroke);
				SoundManager.PlaySe("StrokeCry");
			}
		}
	}

	
	//　なでられている判定
	protected bool CheckStroke()
	{
		// Motions during which touch down, move and up are ignored.
		if (motionType == MotionType.Stroke ||
			motionType == MotionType.StrokeStomach ||
			motionType == MotionType.Angry ||
			motionType == MotionType.WakeUp ||
			motionType == MotionType.Hurdle ||
			motionType == MotionType.Wheel ||
			motionType == MotionType.Slide ||
			motionType == MotionType.Swing ||
			motionType == MotionType.FatAngry)
		{
			return true;
		}
		return false;
	}

	public bool CheckDoubleTouchCome()
	{
		// True only when the cat is free to start something new. Furniture sequences are checked
		// against this as well.
		if (motionType == MotionType.Stroke ||
			motionType == MotionType.StrokeStomach ||
			motionType == MotionType.Angry ||
			motionType == MotionType.WakeUp ||
			motionType == MotionType.Sleep ||
			motionType == MotionType.Eat ||
			motionType == MotionType.DrinkWater ||
			motionType == MotionType.Hurdle ||
			motionType == MotionType.Wheel ||
			motionType == MotionType.FatNone ||
			motionType == MotionType.FatAngry ||
			motionType == MotionType.FatWalk ||
			motionType == MotionType.GiveUp ||
			motionType == MotionType.House ||
			motionType == MotionType.Slide ||
			motionType == MotionType.Swing ||
			furnitureAnimationFlag)
		{
			return false;
		}
		return true;
	}

	public GameObject effectObj;
	public GameObject loveEffectObj;

	//--------------------------------------------------
	//なでられている時に出すハートのんTween
	//--------------------------------------------------
	bool heartFlag = false;
	/// <summary>
	/// Alpha of the heart sprite is driven by UpdateHeart while the move tween runs.
	/// </summary>
	float heartTimer = 0f;
	const float HeartAlphaInit = 1.2f;
	const float HeartAlphaMinus = 0.5f;
	float heartAlpha;
	const float HeartTime = 0.8f;
	const float HeartMoveY = 20;

	const float CatOffset = 30;

	private const int EatPercentage = 0;
	private const int SleepPercentage = 50;
	private const int SleepDisplacePosXMin = 10;
	private const int SleepDisplacePosYMin = 10;
	private const int SleepDisplacePosXMax = 30;
	private const int SleepDisplacePosYMax = 30;
	private const float bedOutDisplacePosX = 100f;
	private const float bedOutDisplacePosY = -30f;

	//猫ちゃんのなでられモーション中に出すハート
	void HeartTweenStart()
	{
		// heartFlag stops a second tween from starting while one is running. HeartTweenEnd clears
		// it when the tween completes.
		if (!heartFlag && heartSprite != null) {
			heartFlag = true;
			heartTimer = 0;
			heartSprite.color = Color.white;
			pos.x = 0;
			// Places the heart above the cat at half its pixel width plus 30. For example, width
			// 100 gives 80.
			pos.y = ((catScaleX / 2) + CatOffset);
			pos.z = heartSprite.gameObject.transform.localPosition.z;
			heartSprite.gameObject.transform.localPosition = pos;
			// The completion callback is found by method name on this GameObject, so HeartTweenEnd
			// must keep that name.
			iTween.MoveTo (heartSprite.gameObject, iTween.Hash (
				  "y", heartSprite.gameObject.transform.localPosition.y + HeartMoveY,
				  "time", HeartTime,
				  "easeType", iTween.EaseType.easeOutBack,
				  "oncomplete", "HeartTweenEnd",
				  "oncompletetarget", this.gameObject,
				  "islocal", true
				));

		}
	}
	void HeartTweenEnd()
	{
		heartFlag = false;
		heartSprite.color = new Color(1, 1, 1, 0);
	}

	//ハート更新形態
	void UpdateHeart()
	{
		if (heartFlag) {
			heartTimer += Time.deltaTime;
			// Fades from 1.2 down to 0.7 over 0.8 s. For example, at 0.4 s alpha is 0.95.
			// HeartTweenEnd then hides the heart completely.
			heartAlpha = HeartAlphaInit - ((heartTimer / HeartTime) * HeartAlphaMinus);
			heartSprite.color = new Color (1, 1, 1, heartAlpha);
		}
	}

	//エサをたべるチェック
	private bool CheckEat()
	{
		if(!CheckDoubleTouchCome())
			return false;
		
		if (UnityEngine.Random.Range(0, 100) < EatPercentage)
		{
			ChangeMotion(MotionType.Eat);
			if (visitMode) {
				return true;
			}

			if(animationFlag) {
                return true;
            }
			
			EatNum++;
			Debug.Log("猫ちゃんの食事総数" + EatNum);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Treats positions as centres and scales as full sizes. Boxes that only touch edges still
	/// count as overlapping.
	/// </summary>
	private bool CheckCollisionRect(Vector3 pos1, Vector2 scl1, Vector3 pos2, Vector2 scl2)
	{
		if (
		    pos1.x + (scl1.x / 2) < pos2.x - (scl2.x / 2)
		    || pos1.x - (scl1.x / 2) > pos2.x + (scl2.x / 2)
		    || pos1.y + (scl1.y / 2) < pos2.y - (scl2.y / 2)
		    || pos1.y - (scl1.y / 2) > pos2.y + (scl2.y / 2)
		)
			return false;
		
		return true;
	}

	//おやすみチェック
	private bool CheckSleep()
	{
		if(!CheckDoubleTouchCome() || CheckStroke())
			return false;
		
		return false;
	}

	//--------------------------------------------------
	//移動まとめ
	//--------------------------------------------------
	public void SetItemPos(Vector3 movePos)
	{
		gameObject.transform.localPosition += movePos;
	}
		
	public void SetReverce()
	{
		// Toggles the horizontal flip of the sprite alone. The parent scale is left as it is.
		scl = catSprite.transform.localScale;
		scl.x = -scl.x;
		catSprite.transform.localScale = scl;
	}
	public void SetReverce(bool reverce)
	{
		scl = catSprite.transform.localScale;
		// Sets the flip absolutely, keeping the magnitude of the x scale.
		scl.x = reverce ? -Mathf.Abs(scl.x) : Mathf.Abs(scl.x);
		catSprite.transform.localScale = scl;
	}
	public bool GetReverce()
	{
		return catSprite.transform.localScale.x < 0;
	}

	[SerializeField]
	private List<FurnitureManager> hitFurnitureList = new List<FurnitureManager>();
	private FurnitureManager animationFurniture;
	private float furnitureAnimationCount;
	private const int FurnitureAnimationRate = 30;

	public void AddFurnitureList(FurnitureManager furniture)
	{
		// The list never holds a furniture item twice.
		if (!hitFurnitureList.Contains(furniture)) {
			hitFurnitureList.Add(furniture);
		}
	}
	public void RemoveFurnitureList(FurnitureManager furniture)
	{
		if (hitFurnitureList.Contains(furniture)) {
			hitFurnitureList.Remove(furniture);
		}
	}

	private bool CheckFurnitureAniimation()
	{
		if (!CheckDoubleTouchCome ()) {
			return false;
		}

		// Furniture is tried in list order. Each free animation item that is not being carried
		// gets a 30% roll, and the first success starts its sequence.
		for(int i = 0, j = hitFurnitureList.Count; i < j; i++) {
			if (hitFurnitureList [i].playingCat == null && MstData.CheckAnimationFurniture (hitFurnitureList [i].mstBuilding) && !hitFurnitureList [i].stationaryMove.catchFlag && UnityEngine.Random.Range (0, 100) < FurnitureAnimationRate) {
				animationFurniture = hitFurnitureList [i];
				furnitureAnimationFlag = true;
				hitFurnitureList [i].playingCat = this;
				tileCheckFlag = false;

				// The cat becomes a child of the furniture's animation parent without keeping its
				// world position, and the scale undoes that parent's y scale. For example, a
				// parent at 0.5 gives the cat 2.
				transform.SetParent (animationFurniture.animationParent.transform, false);
				transform.SetLocalScale (1f / animationFurniture.animationParent.transform.localScale.y);

                if (animationFurniture.furnitureAnimation != null)
                {
                    animationFurniture.furnitureAnimation.PlayAnimation("cat_toy");
                }
				SetReverce (false);
				switch(hitFurnitureList[i].mstBuilding.type)
				{
					case 1://food_dish
						transform.SetLocalPosition (75f, 40f, 10f);
						furnitureAnimationCount = 6f;
						ChangeMotion (MotionType.FoodDish);
						break;
					case 2://toy_stand
						transform.SetLocalPosition (110f, 15f, -10f);
						furnitureAnimationCount = 7f;
						ChangeMotion (MotionType.Toy);
						break;
					case 3://cat_tower
						// The tower starts stopped at the bottom with a 1 to 3 s wait. The whole
						// sequence lasts 8 to 10 s before it is finished.
						transform.SetLocalPosition (towerDownPos);
						furnitureAnimationCount = UnityEngine.Random.Range (8f, 10f);
						ChangeMotion (MotionType.Tower_Stop);
						towerAnimIdx = 0;
						motionDeltaTimer = UnityEngine.Random.Range (towerStopTime[0], towerStopTime[1]);
						break;
					case 4://cat_bed
						furnitureAnimationCount = 8f;
						transform.SetLocalPosition (0f, 10f, -5f);
						ChangeMotion (MotionType.Bed);
						break;
					case 5://cat_bath
						furnitureAnimationCount = 8f;
						transform.SetLocalPosition (0f, 35f, -5f);
						ChangeMotion (MotionType.Bath_1);
						bathAnimIdx = 0;
						break;
					case 6://nail_clippers
						furnitureAnimationCount = 6f;
						transform.SetLocalPosition (0f, 0f, -5f);
						ChangeMotion (MotionType.NailClippers);
						break;
					case 7://slider
						// The slider sets no countdown. UpdateSlider ends it after its fourth
						// step.
						transform.SetLocalPosition (sliderPoss[0]);
						ChangeMotion (MotionType.Slider_Top);
						sliderAnimIdx = 0;
						break;
					case 8://trophy
						furnitureAnimationCount = 6f;
						transform.SetLocalPosition (0f, 120f, -5f);
						ChangeMotion (MotionType.Trophy);
						break;
				}
	 			return true;
			}
		}
		return false;
	}

	public void CancelFurnitureAnimation()
	{
		if (!furnitureAnimationFlag) {
			return;
		}
		// Plays the furniture's stop clip, returns the cat to the room, then replaces the
		// FinishFurniture motion with Angry.
		if (animationFurniture.furnitureAnimation != null)
		{
			animationFurniture.furnitureAnimation.PlayAnimation("cat_toy_stop");
		}
		FinishFurnitureAnimation ();
		ChangeMotion (MotionType.Angry);
	}

	public void FinishFurnitureAnimation()
	{
		// The cat is moved back to the furniture's parent keeping its world position, reset to
		// unit scale and nudged down 10 units.
		transform.SetParent (animationFurniture.transform.parent, true);
		transform.SetLocalScale (Vector3.one);
		transform.AddLocalPositionY (-10f);
		animationFurniture.FinishFurnitureAnimation ();
		furnitureAnimationFlag = false;
		tileCheckFlag = true;
		// Must come after the calls above that still use the furniture.
		animationFurniture = null;
		ChangeMotion (MotionType.FinishFurniture);
	}

	private void UpdateFurnitureAnimation()
	{
		// Shared countdown for the timed furniture sequences. When it runs out, the cat is
		// returned to the room.
		furnitureAnimationCount -= Time.deltaTime;
		if (furnitureAnimationCount <= 0f) {
			FinishFurnitureAnimation ();
		}
	}

	private void UpdateCare1()
	{
		UpdateFurnitureAnimation ();
	}

	private void UpdateToy()
	{
		UpdateFurnitureAnimation ();
	}

	private void UpdateFoodDish()
	{
		UpdateFurnitureAnimation ();
	}

	private Vector3 towerUpPos = new Vector3 (70f, 235f, -10f);
	private Vector3 towerDownPos = new Vector3 (-85f, 100f, -10f);
	private int towerAnimIdx;
	private readonly float[] towerStopTime = { 1f, 3f };
	private float towerMoveTime = 0.5f;
	private void UpdateTower()
	{
		motionDeltaTimer -= Time.deltaTime;
		if (motionDeltaTimer <= 0f) {
			// Cycles through four phases: wait at the bottom, climb for 0.5 s, wait at the top,
			// descend for 0.5 s.
			towerAnimIdx = (towerAnimIdx + 1) % 4;
			switch (towerAnimIdx) {
			case 0:
				transform.localPosition = towerDownPos;
				motionDeltaTimer = UnityEngine.Random.Range (towerStopTime [0], towerStopTime [1]);
				ChangeMotion (MotionType.Tower_Stop);
				break;

			case 1:
				motionDeltaTimer = towerMoveTime;
				ChangeMotion (MotionType.Tower_Up);
				break;

			case 2:
				transform.localPosition = towerUpPos;
				motionDeltaTimer = UnityEngine.Random.Range(towerStopTime [0], towerStopTime [1]);
				ChangeMotion (MotionType.Tower_Stop);
				break;

			case 3:
				motionDeltaTimer = towerMoveTime;
				ChangeMotion (MotionType.Tower_Down);
				break;
			}
		}
		if (towerAnimIdx % 2 == 1) {
			// In the moving phases the position is blended by the elapsed share of 0.5 s. For
			// example, with 0.2 s left the blend is 0.6 of the way.
			transform.localPosition = Vector3.Lerp (towerAnimIdx == 1 ? towerDownPos : towerUpPos, towerAnimIdx == 1 ? towerUpPos : towerDownPos, 1f - motionDeltaTimer / towerMoveTime);
		}
		// The overall countdown can end the sequence in the middle of any phase.
		UpdateFurnitureAnimation ();
	}

	private Vector3[] sliderPoss = new Vector3[] { new Vector3 (50f, 105f, -10f), new Vector3 (15f, 85f, -10f), new Vector3 (-50f, -65f, -10f), new Vector3 (-80f, -65f, -10f) };
	private int sliderAnimIdx;
	private readonly float[] sliderTimes = { 1.5f, 1f, 1.5f, 2f };
	private void UpdateSlider()
	{
		motionDeltaTimer += Time.deltaTime;
		// Step times are 1.5 s at the top, 1 s walking, 1.5 s sliding and 2 s settling, about 6 s
		// in total. Any overshoot is dropped when the timer resets.
		if (motionDeltaTimer > sliderTimes [sliderAnimIdx]) {
			motionDeltaTimer = 0f;
			sliderAnimIdx++;
			switch (sliderAnimIdx) {
			case 1:
				ChangeMotion (MotionType.Slider_Walk);
				break;
			case 2:
				ChangeMotion (MotionType.Slider_Sliding);
				break;
			// Step 3 has no case, so the Slider_Sliding motion continues through the last, eased
			// move.
			case 4:
				FinishFurnitureAnimation ();
				return;
			}
		}
		// The last move eases out, and the walk and slide moves are linear between consecutive
		// points.
		if (sliderAnimIdx == 3) {
			transform.localPosition = Ease.OutQuart (sliderPoss [sliderAnimIdx - 1], sliderPoss [sliderAnimIdx], motionDeltaTimer / sliderTimes [sliderAnimIdx]);
		} else if (sliderAnimIdx >= 1) {
			transform.localPosition = Vector3.Lerp (sliderPoss [sliderAnimIdx - 1], sliderPoss [sliderAnimIdx], motionDeltaTimer / sliderTimes [sliderAnimIdx]);
		}
	}

	private void UpdateCare5()
	{
		UpdateFurnitureAnimation ();
	}

	private readonly float[] bathTime = { 3f, 6f };
	private int bathAnimIdx;
	private void UpdateBath()
	{
		motionDeltaTimer -= Time.deltaTime;
		if (motionDeltaTimer <= 0f) {
			// Alternates the two bath motions every 3 to 6 s until the 8 s countdown ends.
			bathAnimIdx = (bathAnimIdx + 1) % 2;
			motionDeltaTimer = UnityEngine.Random.Range (bathTime [0], bathTime [1]);
			if (bathAnimIdx == 0) {
				ChangeMotion (MotionType.Bath_1);
			} else {
				ChangeMotion (MotionType.Bath_2);
			}
		}
		UpdateFurnitureAnimation ();
	}

	private void UpdateTrophy()
	{
		UpdateFurnitureAnimation ();
	}

	private void UpdateCityStroke()
	{
		// expTweenTimer is only counted down here.
		if (expTweenTimer > 0) {
			expTweenTimer -= Time.deltaTime;
		}
		if (boxCollider != null) {
			// Touch collision is off during furniture sequences, while
			// CreateFurniture.IsChangingBack is set, or while StationaryMove.NowStationaryMove is
			// assigned.
			boxCollider.enabled = !furnitureAnimationFlag && !CreateFurniture.IsChangingBack && StationaryMove.NowStationaryMove == null;
		}
	}

	private Vector3 defaultExpStarPos;
	private float expTweenTimer;

	[SerializeField]
	protected Text visitorNameLabel;
	[SerializeField]
	protected GameObject visitorNameObject;
	[SerializeField]
	protected GameObject visitorFriendObject;
	[SerializeField]
	protected GameObject visitorNameParent;
	public bool visitorFlag = false;
	protected FriendWindow.TblUserProfileDto userProfile;
	public void SetVisitorInfo(FriendWindow.TblUserProfileDto userProfile)
	{
		this.userProfile = userProfile;
		// Reparents the name label under its parent only once, then shows the visitor's name and
		// the friend marker according to isFriend.
		if (visitorNameObject.transform.parent != visitorNameParent.transform) {
			visitorNameObject.transform.SetParent (visitorNameParent.transform);
		}
		visitorNameLabel.text = userProfile.GetName ();
		visitorNameObject.SetActive (true);
		visitorFriendObject.SetActive (userProfile.isFriend);
	}
	public void DeleteVisitor()
	{
		if (visitorNameObject != null) {
			visitorNameObject.SetActive (false);
		}
	}
	private bool CheckVisitorEntry()
	{
		// True only for a visitor cat moving to a touch target, which lifts the wall clamp.
		return visitorFlag && (motionType == MotionType.TouchWalk || motionType == MotionType.TouchRun);
	}

	private SortingGroup dressObject;
	private AssetResourcesLoader<GameObject> dressLoader;

	public void InitializeCatEffect()
	{
		if (userCat == null)
		{
			return;
		}
		UserDressData dressData = null;
		// Own cats read dress data from the save, and visited houses read it from that house's
		// data.
		if (!visitMode)
			dressData = SaveData.Instance.GetDressDataFromCatData(userCat.catNo, userCat.identity);
		else
			dressData = FriendWindow.houseJson.GetDressDataFromCatData(userCat.catNo, userCat.identity);

		// 0 means no dress. It is also used when the dress data is missing or its CheckUseCatData
		// check fails.
		int toUseDressid = 0;
		if (dressData != null && dressData.CheckUseCatData(userCat))
		{
			toUseDressid = dressData.itemNo;
		}

		SetCatEffect(toUseDressid);
	}

	public void SetCatEffect(int effectId)
	{
		// The old dress object is destroyed before anything else, so calling with 0 just removes
		// the dress.
		if (dressObject != null)
		{
			Destroy(dressObject.gameObject);
			dressObject = null;
		}

		this.effectId = effectId;
		if (effectId == 0)
		{
			return;
		}

		if (dressLoader == null)
		{
			dressLoader = new AssetResourcesLoader<GameObject>(SaveData.AssetBundle, "Animation/");
		}

		dressLoader.Load("DressUp_" + effectId, (GameObject r) =>
			{
				var dressPrefab = r;
				// A missing prefab falls back to DressUp_1 from Resources.
				if (dressPrefab == null)
				{
					dressPrefab = Resources.Load<GameObject>("Animation/DressUp_1");
				}
				var go = Instantiate(dressPrefab);
				go.transform.SetParent(catSprite.transform, false);
				// The dress sits on the sprite at local z 0.5, and its layer is copied down the
				// whole hierarchy so it renders with the cat.
				go.transform.SetLocalPosition(0f, 0f, 0.5f);
				// レイヤーリセット
				SetLayer(go, catSprite.gameObject.layer);
				dressObject = go.GetComponent<SortingGroup>();
			}
		);
	}

	private void SetLayer(GameObject g, int layer)
	{
		// Recursive, covering every descendant.
		g.layer = layer;
		for (int i = 0, j = g.transform.childCount; i < j; i++)
		{
			SetLayer(g.transform.GetChild(i).gameObject, layer);
		}
	}

	protected void UpdateCatEffectOrder()
	{
		if (catSprite == null || dressObject == null)
		{
			return;
		}
		// The dress always takes the cat's current sorting order, so SetSortingOrder and
		// CatTileCheck call this after changing it.
		dressObject.sortingOrder = catSprite.sortingOrder;
	}
}
