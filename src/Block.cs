/*
 * Runs one cell of a grid puzzle: it holds the cell's type, color and grid index, moves a child
 * sprite for swaps, falls and idle wobbles, and shows overlays for plates, locks, line sparks,
 * life and a reborn lid. BlockManager owns the grid array, the per-type Attribute table indexed by
 * type, and shared counters such as swapTotal, fallTotal and releaseTotal, which this class raises
 * and lowers in pairs. Update drives a three-state machine (Wait, Swap, Fall) that animates only
 * the sprite's offset from the block's own transform. A swap begins in SwapStart and ends in
 * SwapFinish, which applies combo rules from the Attribute table. Releases go through
 * ReleaseTweenStart, which can chain into SpecialRelease and release other cells in turn. Start
 * must build the iTween tables before any swap or release uses them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Block : MonoBehaviour {

	/// <summary>
	/// Grid owner shared by every block; nearly every method reads it without a null check, so it
	/// must be assigned before Start and Update run.
	/// </summary>
	public BlockManager blockManager;
	
	#region ブロック情報

	/// <summary>
	/// Column of this cell; the grid is indexed blocks[indexY, indexX], row first.
	/// </summary>
	[HideInInspector] public int		indexX;		// ブロックのマス目上X段数		！！！代入直後直接変更はしないＸＸＸ！！！
	/// <summary>
	/// Row of this cell; the plus, nine and line sweeps step this value by one to reach the cells
	/// above and below.
	/// </summary>
	[HideInInspector] public int		indexY;		// ブロックのマス目上Y段数		！！！代入直後直接変更はしないＸＸＸ！！！

	/// <summary>
	/// Static scratch vector shared by all Block instances; only the blockPos setter uses it, to
	/// place hideSprite at the sprite's position with z lowered by 2.
	/// </summary>
	static Vector3	pos;

	/// <summary>
	/// Sprite offset from this block's transform; zero means the sprite sits exactly on its cell.
	/// </summary>
	private Vector3	blockPosValue			= Vector3.zero;

	/// <summary>
	/// Backing field for status; write through the property so its side effects (stopping sprite
	/// tweens, arming the fall delay) run.
	/// </summary>
	private Status	statusValue				= Status.Wait;
	/// <summary>
	/// True when the current swap is committed and iTween moves the sprite; false plays the
	/// bounce-back in UpdateMove.
	/// </summary>
	[HideInInspector] public bool			swapSuccess;
	/// <summary>
	/// Seconds spent in a failed swap; SwapFinish resets it to 0, so each bounce starts from zero.
	/// </summary>
	[HideInInspector] public float			swapTimer;
	/// <summary>
	/// Partner of the latest swap; SpecialRelease reads its color and sets it to this block when it
	/// is null.
	/// </summary>
	[HideInInspector] public Block			swapBlock;

	/// <summary>
	/// Fall velocity in local units per second, negative downward; gravity of 3000 units/s² is
	/// added each frame and it is reset to 0 on landing.
	/// </summary>
	private float	posMoveY;
	
	/// <summary>
	/// Built once in InitMove and reused for every successful swap; only its easetype entry is
	/// swapped per call.
	/// </summary>
	System.Collections.Hashtable	tweenSwapTable			= new System.Collections.Hashtable();	// スワップ用Tween情報
	/// <summary>
	/// Same as the sprite table but without an oncomplete, so only the sprite tween ends the swap.
	/// </summary>
	System.Collections.Hashtable	tweenSwapLineTable		= new System.Collections.Hashtable();	// スワップ用Tween情報

	/// <summary>
	/// Counts down; when it passes zero the idle state machine flips between a rest period and a
	/// one-second animation.
	/// </summary>
	private float	waitAnimationTimer		= 0.0f;
	/// <summary>
	/// Starts at -1, so the first expiry takes the else branch and picks a rest delay instead of an
	/// animation.
	/// </summary>
	private int		waitAnimationType		= -1;

	/// <summary>
	/// Delay before a fall actually moves; armed to 0.1 s by the status setter.
	/// </summary>
	private float	fallWaitTimer			= 0.0f;

	// ブロック待機アニメ
	private const float waitRotateZ		= 15.0f ;
	/// <summary>
	/// Wobble amplitude for idle animation 2, added on top of the attribute spriteScale.
	/// </summary>
	private const float	waitScale1		= 0.055f;
	/// <summary>
	/// Squash amplitude for idle animation 3; x shrinks by it while y grows by it.
	/// </summary>
	private const float	waitScale2		= 0.277f;
	/// <summary>
	/// Amplitude of the fast jitter layered on animation 3's x scale.
	/// </summary>
	private const float	waitScale3		= 0.018f;

	#region Release処理

	/// <summary>
	/// Set as soon as the block starts releasing or changing type; ReleaseTweenStart and
	/// TypeChangeTweenStart refuse to run again while it is set, which also stops sweeps from
	/// looping back onto a block. ResetTweenEnd and ChangeOtherColorType clear it.
	/// </summary>
	[HideInInspector] public bool		releaseFlag;
	[HideInInspector] public bool		xReleaseFlag;
	
	/// <summary>
	/// Upper limit on how many blocks one random-release block picks.
	/// </summary>
	private const	int					RandomReleaseNum	= 7;

	public List<Vector3>				nadareMoveList	= new List<Vector3>();
	/// <summary>
	/// Set on every cell in a nine-release area once the releasing block has its releaseFlag.
	/// </summary>
	public bool							bombReleaseFlag;
	/// <summary>
	/// Marks cells NineBomb already converted, so a second NineBomb call over the same area skips
	/// them.
	/// </summary>
	public bool							nineBombFlag;

	/// <summary>
	/// Scale tween settings built in InitRelease; its oncomplete calls ReleaseTweenEnd on this
	/// object.
	/// </summary>
	System.Collections.Hashtable		tweenScaletable		= new System.Collections.Hashtable();
	/// <summary>
	/// Rotation tween settings built in InitRelease with one random angle chosen at Start.
	/// </summary>
	System.Collections.Hashtable		tweenRotatetable	= new System.Collections.Hashtable();

	#endregion

	#region 各種ブロック切り替え処理

	/// <summary>
	/// Index into blockManager.blockAttributeList and also compared against BlockManager.Type
	/// values cast to int.
	/// </summary>
	public int							type;				// ブロック種別
	public SpriteRenderer				sprite;				// 通常時描画スプライト
	/// <summary>
	/// Index into the type's spriteNames and into blockManager.particleMaterials; SetType clamps it
	/// to 0 when the type has too few sprite names.
	/// </summary>
	public int							blockColor;			// ブロックの色

	/// <summary>
	/// Target type recorded by TypeChangeTweenStart when a change is accepted; ChangeOtherColorType
	/// sets it back to 0.
	/// </summary>
	public int							changeType;			// 特殊ブロック変更用
	public GameObject					background;

	[HideInInspector] public int		specialCreateSameXType	= -1;
	public bool							catchForgive			= true;

	#endregion
	
	#region 特殊ブロック透明スプライト

	public SpriteRenderer				hideSprite;			// 特殊ブロック上描画スプライト

	#endregion

	#region ライフ処理

	public GameObject					life;				// ライフ全体表示
	public GameObject					lifeValue;			// ライフ値用表示
	/// <summary>
	/// Hits left; every release attempt subtracts 1 and the block only truly releases once it is 0
	/// or below.
	/// </summary>
	public int							lifePoint;			// ライフ値格納用

	#endregion

	#region 時限爆弾処理

	/// <summary>
	/// Countdown for time-bomb types, copied from the attribute when SetType runs with
	/// initLifeFlag; above 0 it picks the countdown overlay sprite.
	/// </summary>
	public int							timeBombCount;		// 時限爆弾時間

	#endregion

	#region パーティクル

	/// <summary>普通のパーティクル</summary>
	public ParticleSystem				particle;
	/// <summary>ボーナス時に表示するパーティクル</summary> 
	public ParticleSystem				bonusParticle;
	/// <summary>ビッグブロック弾けた時に表示するパーティクル</summary> 
	public ParticleSystem				bigParticle;
	/// <summary>パーティクルの表示制御用フラグ</summary> 
	private bool						particleFlagValue	= true;

	#endregion

	#region プレート制御

	/// <summary>プレート描画用スプライト</summary> 
	public SpriteRenderer				plateSprite;
	/// <summary>プレートが減った時に表示するパーティクル</summary> 
	public ParticleSystem				plateExplosion;
	/// <summary>ループプレート用フラグ</summary> 
	public bool							loopPlateFlag;
	/// <summary>ループプレート用アニメ時間</summary> 
	private float						loopAnimeTimer;
	/// <summary>ループプレート用アニメ秒数</summary> 
	private const float LoopAnimeTime	= 0.1f;
	/// <summary>ループプレート用アニメ枚数カウンタ</summary> 
	private int							loopAnimeIndex;
	/// <summary>ループプレート読込カウンタ</summary> 
	private bool						loopInit;

	#endregion

	#region Lock制御

	/// <summary>Lock用描画スプライト</summary> 
	public SpriteRenderer				lock2Sprite;
	/// <summary>Lockの有効フラグ Set get 使用</summary> 
	private bool						lock2FlagValue;
	/// <summary>Lockの向き番号 Set get 使用</summary> 
	private int							lock2AngleTypeValue;

	#endregion

	#region 一直線さん処理
	
	/// <summary>ブロックと重なる幅広スプライト</summary> 
	public SpriteRenderer				lineSprite;
	/// <summary>横方向打ち消しのスパークス</summary> 
	public SpriteRenderer				lineXSprite;
	/// <summary>縦方向打ち消しのスパークス</summary> 
	public SpriteRenderer				lineYSprite;
	/// <summary>behaviourのactiveと供用なので直接参照しないこと</summary> 
	private bool						lineFlagValue;
	/// <summary>スワップ時物理演算も含めて表示制御は此方で行うこと</summary> 
	public bool							lineXFlag;
	/// <summary> <see cref="lineXFlag"/>と一緒</summary> 
	public bool							lineYFlag;
	/// <summary>lineY lineX Sprite.activeと記載するとランタイムで負荷増大するので変数化</summary> 
	public bool							lineDispFlag;

	#endregion

	#region ブラックホール演出

	/// <summary>ブラックホールのオブジェクト一式</summary> 
	private GameObject					blackHoleObject;
	/// <summary>Tween実行中はアクティブにしてブラックホールのSpriteと連動</summary> 
	public GameObject					moveObject;
	/// <summary>演出中はtrue</summary> 
	public bool							blackHoleAnimeFlag;
	/// <summary>1/60を使うとタイミング次第で次フレームに移行できなかった</summary>
	private const float					blackHoleScaleTime		= 0.5f;
	/// <summary>回転値を入れると万が一1/60のタイミングが逆転した時逆回りしてしまうので</summary>
	private const float					blackHoleRotValue		= 180;
	/// <summary>1/60ではなく0.5で統一に変更</summary>
	private const iTween.EaseType		sclEaseType				= iTween.EaseType.easeOutQuad;
	/// <summary>小さいブロックが一瞬でワープ場に移動してしまうのでスケールはリニアから変更した</summary>
	private const iTween.EaseType		sclEndEaseType			= iTween.EaseType.easeOutBack;
	/// <summary>
	/// Linear easing used for every black-hole rotation, so the 180-degree turns progress evenly
	/// over their 0.5 s.
	/// </summary>
	private const iTween.EaseType		rotEaseType				= iTween.EaseType.linear;
	/// <summary>初期値</summary>
	private Vector3						defaultScaleMoveObject;

	/// <summary>演出終了時に色変更する為に変数格納</summary>
	private BlockManager.Type			blackHoleChangeType;

	#endregion

	#region リボーンロック

	/// <summary>リボーンロック用描画スプライト</summary>
	public SpriteRenderer				rebornLockSprite;
	/// <summary>現在の蓋Spriteが何Stepか格納用</summary>
	private int							rebornCount				= 0;
	/// <summary>リボーンロック用フラグ</summary>
	public bool							rebornLockFlag;

	/// <summary>
	/// Cleared to false while the reborn lid is fully closed (count 3) and set true for any lower
	/// count.
	/// </summary>
	public bool							fallFlagCustom			= true;
	/// <summary>
	/// Follows the same rule as fallFlagCustom; the RebornCount setter writes both together.
	/// </summary>
	public bool							swapPossibleCustom		= true;

	#endregion

	#region 例外

	/// <summary>クリスマスアイコンで止めるフラグ</summary> 
	public bool							releasePossibleStop;
	/// <summary>サイドリリース施錠用フラグ</summary> 
	public bool							sideReleaseFlagStop;
	/// <summary>同色判定施錠フラグ サイド同色判定</summary> 
	public bool							sameCheckFlagStop;
	/// <summary>ダブル同色特殊ブロック化フラグ</summary> 
	public bool							specialTypeChange;
	/// <summary>ルートドア専用フラグ</summary> 
	private bool						lockDoorFlag;

	#endregion

	/// <summary>クローバースクリプト</summary> 
	public Clover						clover;
	/// <summary>お花スクリプト</summary> 
	public int							colorFlower;

	/// <summary>
	/// Per-type settings; blockManager.blockAttributeList holds one entry per type, and every
	/// lookup here indexes it with the block's type. Serializable so the list can be edited in the
	/// inspector.
	/// </summary>
	[Serializable]
	public class Attribute{
		public Material					explosionMaterial;
		/// <summary>
		/// One sprite name per color: ChangeBlockColor uses spriteNames[color], falls back to entry
		/// 0 when the color is out of range, and hides the sprite when the list is empty.
		/// </summary>
		public List<string>				spriteNames				= new List<string>();
		/// <summary>
		/// Rest scale of the sprite; swaps, falls and idle animations always return to or build on
		/// it.
		/// </summary>
		public Vector3					spriteScale				= new Vector3(40,40,40);
		/// <summary>
		/// A landing block of this type tries ClearBlockTweenStart, which removes it only when
		/// every cell below lets it through.
		/// </summary>
		public bool						clearBlockFlag;
		/// <summary>
		/// After every SwapFinish a block of this type is removed and refilled through
		/// BlockReleaseAndCreate.
		/// </summary>
		public bool						emptyFlag;
		public bool						swapPossible			= true;
		public List<int>				swapPossibleTypeList	= new List<int>();
		public bool						swapSuccess				= true;
		public bool						sideReleaseFlag;
		public bool						sideSpecialReleaseFlag;
		public bool						lineXReleaseFlag;
		public bool						lineYReleaseFlag;
		/// <summary>
		/// Gate checked by ReleaseTweenStart unless forcing is true, and always by
		/// TypeChangeTweenStart.
		/// </summary>
		public bool						releasePossible			= true;
		/// <summary>
		/// SpecialRelease releases every cell sharing this block's color and taking part in color
		/// checks.
		/// </summary>
		public bool						sameColorReleaseFlag;
		public bool						nineReleaseFlag;
		public bool						plusReleaseFlag;
		/// <summary>
		/// Whether a cell takes part in color-wide sweeps (same color, color hammer, double same
		/// color).
		/// </summary>
		public bool						sameCheckFlag			= true;
		/// <summary>
		/// Odds denominator for TypeRandom: N gives a 1-in-N roll, 0 disables the type.
		/// </summary>
		public int						autoCreateProbability;
		/// <summary>
		/// When empty, releasing or converting this type lowers the cell's plate life by one.
		/// </summary>
		public List<int>				releaseChangeType		= new List<int>();
		public int						specialCreateSameX		= 100;
		public int						specialCreateSameY		= 100;
		public bool						specialCreateCross;
		public bool						fallFlag				= true;
		/// <summary>
		/// Whether the background object is shown; SetType only calls SetActive when the value
		/// differs.
		/// </summary>
		public bool						backgroundUse			= true;
		/// <summary>
		/// Overlay sprite shown on hideSprite; empty or null hides the overlay.
		/// </summary>
		public string					onSpriteName;
		public Vector3					onSpriteScale			= new Vector3(40,40,40);
		/// <summary>
		/// Cells of this type count as passable when ClearBlockTweenStart and CheckKeyBottom look
		/// down the column.
		/// </summary>
		public bool						throughFlag;
		public bool						explosionParticlePlay	= true;
		public bool						autoRelease;
		public bool						autoMoveFlag;
		public bool						autoLongSwapFlag;
		public bool						autoColorChangeFlag;
		public float					slowTime;
		public float					slowScale				= 1;
		/// <summary>
		/// Maximum hits; SetLife shows the life bar only when this is above 1 and the type is not a
		/// boss.
		/// </summary>
		public int						lifePoint				= 1;
		/// <summary>
		/// Starting countdown copied on SetType; -1 or 0 means no countdown sprite.
		/// </summary>
		public int						timeBombCount			= -1;
		/// <summary>
		/// -1 lets the block keep its color; any other value forces blockColor on SetType.
		/// </summary>
		public int						onlyColor				= -1;
		/// <summary>
		/// Releases the block right after every swap it finishes.
		/// </summary>
		public bool						swapReleaseFlag;
		/// <summary>
		/// Partner types that turn this block into CrossRelease2 when it was the block dragged
		/// last.
		/// </summary>
		public List<int>				swapReleaseTypeCrossReleaseList				= new List<int>();
		/// <summary>
		/// Partner types that convert Normal and Bomb cells in a 3x3 around the dragged block into
		/// CrossRelease2.
		/// </summary>
		public List<int>				swapReleaseTypeNineCrossReleaseList			= new List<int>();
		/// <summary>
		/// Types that, as the other swapped or caught block, turn this cell and its Normal
		/// neighbours into NineBomb.
		/// </summary>
		public List<int>				swapReleaseTypeNineBombList					= new List<int>();
		/// <summary>
		/// Partner types that release this block; a non-empty list also makes SpecialRelease sweep
		/// the partner's color.
		/// </summary>
		public List<int>				swapReleaseTypeSameColorList				= new List<int>();
		/// <summary>
		/// Partner types that empty this block and turn every Normal block of the partner's color
		/// into a line release.
		/// </summary>
		public List<int>				swapReleaseTypeSameColorLineReleaseList		= new List<int>();
		/// <summary>
		/// Partner types that empty this block and turn every color-checked cell of the partner's
		/// color into NineBomb.
		/// </summary>
		public List<int>				swapReleaseTypeDoubleSameColorReleaseList	= new List<int>();
		/// <summary>
		/// Partner types that release every cell on the board.
		/// </summary>
		public List<int>				swapReleaseTypeAllReleaseList				= new List<int>();

		public bool						swapPossibleAllFlag;

		public bool						enemyFlag;
		public bool						bossFlag;
		public bool						eatFlag;
		public bool						inedibleFlag;
		public bool						inBlackHoleFlag;
		public bool						inRebornLockFlag;
		public bool						randomReleaseFlag;
		public bool						restTouchTimeBombFlag;
		public bool						restTouchEnemyFlag;

		/// <summary>
		/// On release, every cell on the board whose type is in this list becomes Hinder with its
		/// particles suppressed.
		/// </summary>
		public List<int>				specialBlockToHinderList				= new List<int>();

		public List<Material>			particleMaterialList					= new List<Material>();
		/// <summary>
		/// Bonus particle material per color; when the list is non-empty SetType plays the bonus
		/// particle, otherwise stops it.
		/// </summary>
		public List<Material>			bonusParticleMaterialList				= new List<Material>();
		public List<Material>			bigParticleMaterialList					= new List<Material>();

		/// <summary>
		/// Each entry's Send is called once when a block of this type starts releasing.
		/// </summary>
		public List<CallMethod>			releaseTweenStartMethodList				= new List<CallMethod>();
		public List<CallMethod>			releaseFinishMethodList					= new List<CallMethod>();

		public Action<Block>			releaseTweenStartMethodListBlock;
		/// <summary>
		/// Called from ReleaseTweenEnd, the oncomplete target of the release scale tween, when not
		/// null.
		/// </summary>
		public Action<Block>			releaseTweenFinishMethodListBlock;
		/// <summary>
		/// SpecialRelease releases every color-checked cell of this block's own color, plus
		/// matching flowers and clovers.
		/// </summary>
		public bool ColorHammerFlag;
	}

	#endregion
	
	#region 動作種別

	/// <summary>
	/// Wait plays idle animation, Swap moves the sprite toward or back from a partner (also used to
	/// hold a block during the black-hole effect), Fall drops the sprite offset to zero.
	/// </summary>
	public enum Status
	{
		Wait,
		Swap,
		Fall,
	}

	#endregion

	#region 定義メソッド

	/// <summary>
	/// The Init calls must finish before SwapStart or ReleaseTweenStart use the tween tables;
	/// InitBlackHole records moveObject's scale so the effect can restore it.
	/// </summary>
	private void Start()
	{
		// 初期化
		InitMove();
		InitRelease();
		InitPlate();
		InitLock2();
		InitBlackHole();
		InitRebornCount();
	}

	/// <summary>
	/// Movement first, then the particle material refresh, then the loop-plate frame step, once per
	/// rendered frame.
	/// </summary>
	private void Update()
	{
		UpdateMove();
		UpdateParticle();
		UpdateLoopPlateAnimation();
	}

	/// <summary>
	/// The lock eases by a fixed 20% per physics step, so its speed follows the fixed timestep
	/// rather than the frame rate.
	/// </summary>
	private void FixedUpdate()
	{
		UpdateLock2();
	}

	#endregion

	#region プロパティ定義

	public Status status
	{
		get { return statusValue;}
		set
		{
			// Leaving or bypassing Swap stops every iTween on the sprite, so a landing or
			// SwapFinish cancels any leftover sprite motion.
			if(value != Status.Swap)
			{
				iTween.Stop(sprite.gameObject);
			}
			// Arms the 0.1 s delay only when none is pending; after a finished fall the timer is
			// negative, so each new fall re-arms it.
			if(value == Block.Status.Fall && fallWaitTimer <= 0.0f)
			{
				fallWaitTimer	= 0.1f;
			}
			statusValue		= value;
		}
	}

	// スプライト位置の取得・設定
	public Vector3 blockPos
	{
		get{ return blockPosValue; }
		set
		{
			// Writing the whole vector moves the sprite and drags hideSprite along, keeping the
			// overlay on the sprite with z lowered by 2.
			blockPosValue = value;
			sprite.transform.localPosition	= blockPosValue;
			
			pos = hideSprite.transform.localPosition;
			pos = blockPos;
			pos.z -= 2;
			hideSprite.transform.localPosition	= pos;
		}
	}
	/// <summary>
	/// The component setters all route through blockPos so hideSprite follows every single-axis
	/// change.
	/// </summary>
	public float blockPosX
	{
		get{ return blockPosValue.x; }
		set
		{
			blockPosValue.x = value;
			blockPos = blockPosValue;
		}
	}
	public float blockPosY
	{
		get{ return blockPosValue.y; }
		set
		{
			blockPosValue.y = value;
			blockPos = blockPosValue;
		}
	}
	public float blockPosZ
	{
		get{ return blockPosValue.z; }
		set
		{
			blockPosValue.z = value;
			blockPos = blockPosValue;
		}
	}

	#endregion

	#region 各種ブロック処理

	/// <summary>
	/// The x and y of 0 tween the sprite back to the cell origin; the sprite table's oncomplete
	/// calls SwapFinish on this object.
	/// </summary>
	private void InitMove()
	{
		tweenSwapTable.Add("x",						0);
		tweenSwapTable.Add("y",						0);
		tweenSwapTable.Add("time",					0.175f);
		tweenSwapTable.Add("islocal",				true);
		tweenSwapTable.Add("easetype",				iTween.EaseType.easeInOutCubic);
		tweenSwapTable.Add("oncomplete",			"SwapFinish");
		tweenSwapTable.Add("oncompletetarget",		gameObject);

		tweenSwapLineTable.Add("x",					0);
		tweenSwapLineTable.Add("y",					0);
		tweenSwapLineTable.Add("time",				0.175f);
		tweenSwapLineTable.Add("islocal",			true);
		tweenSwapLineTable.Add("easetype",			iTween.EaseType.easeInOutCubic);
	}
	
	/// <summary>
	/// Runs the Wait, Swap and Fall state machine once per frame.
	/// </summary>
	private void UpdateMove()
	{
		switch(status)
		{
		case Status.Swap:
			// The black-hole effect parks the block in Swap; its tween chain, not this code, ends
			// that state.
			if(blackHoleAnimeFlag)
			{
				return;
			}

			// Smoothed delta keeps the bounce curve steady when a single frame is slow.
			swapTimer += Time.smoothDeltaTime;
			if (!swapSuccess)
			{
				// sin(t·π/0.35) rises from 0 to 1 and back over 0.35 s, so the sprite leans toward
				// the partner and returns: at t = 0.175 the offset equals the full distance to the
				// partner, at t = 0.35 it is back at 0.
				float forceMove = Mathf.Sin(swapTimer * Mathf.PI / 0.35f);
				blockPosX = (swapBlock.transform.localPosition.x - transform.localPosition.x) * forceMove;
				blockPosY = (swapBlock.transform.localPosition.y - transform.localPosition.y) * forceMove;

				// The failed swap ends itself here; no iTween callback exists on this path.
				if(swapTimer >= 0.35f)
				{
					SwapFinish();
				}
			}
			else
			{
				// iTween moves sprite.transform directly; copying it back into blockPos keeps
				// blockPosValue and hideSprite in step.
				blockPos						= sprite.transform.localPosition;
			}
			break;

		case Status.Fall:
			// Empty cells do not animate; they return to Wait at once and cancel the fallTotal
			// count raised when the fall began.
			if(type == (int)BlockManager.Type.Empty)
			{
				status							= Status.Wait;
				blockManager.fallTotal--;
				break;
			}
			// Holds the block in Fall for the delay armed by the status setter before any motion.
			fallWaitTimer						-= Time.deltaTime;
			if(fallWaitTimer > 0.0f)
			{
				break;
			}
			// Velocity is updated before position, then position advances by velocity × dt; at 60
			// fps the first moving frame gives v = -50 and drops the offset by about 0.83.
			posMoveY							-= 3000.0f * Time.smoothDeltaTime;
			blockPosY							+= posMoveY * Time.smoothDeltaTime;
			blockPosX							= 0.0f;

			// Clears any idle rotation or squash left over when the fall began.
			sprite.transform.localScale			= blockManager.blockAttributeList[type].spriteScale;
			sprite.transform.localEulerAngles	= Vector3.zero;
			sprite.transform.localPosition		= blockPos;

			// Landing happens once the offset reaches zero or below; when it is already 0, this
			// fires on the first frame after the delay.
			if(blockPos.y <= 0.0f)
			{
				posMoveY						= 0.0f;
				blockPosY						= 0.0f;

				// Balances the fallTotal increment and asks BlockManager to evaluate the board
				// through judgeFlag.
				blockManager.fallTotal--;
				blockManager.judgeFlag			= true;
				status							= Status.Wait;

				SoundManager.PlaySe("FallFinish", true);
				
				// Runs after status is back to Wait because ClearBlockTweenStart returns early
				// unless the block is waiting.
				if(blockManager.blockAttributeList[type].clearBlockFlag)
				{
					ClearBlockTweenStart();
				}

				CheckKeyBottom();
			}
			break;

		case Status.Wait:
			// Timer counts down from the chosen period; the wobble formulas below read it as it
			// falls toward 0.
			waitAnimationTimer					-= Time.deltaTime;
			if(waitAnimationTimer < 0.0f)
			{
				// After an animation, pick a rest period; after a rest, play one second of a
				// random animation. Random.Range(0,4) returns 0 to 3, and 0 means this second
				// stays still.
				if(waitAnimationType == 0)
				{
					waitAnimationTimer			= 1.0f;
					waitAnimationType			= UnityEngine.Random.Range(0,4);
				}
				else
				{
					waitAnimationTimer			= UnityEngine.Random.Range(1.0f,160.0f);
					waitAnimationType			= 0;
				}
			}
			switch(waitAnimationType)
			{
			case 0:
				break;
			case 1:
				// One full swing per second of up to ±15 degrees.
				sprite.transform.localEulerAngles		= new Vector3(0.0f,0.0f,Mathf.Sin(waitAnimationTimer * Mathf.PI * 2) * waitRotateZ);
				break;
			case 2:
				// Two wobble cycles per second; x and y are out of phase, so one stretches while
				// the other shrinks by up to 0.055.
				sprite.transform.localScale				= new Vector3(
					blockManager.blockAttributeList[type].spriteScale.x + Mathf.Sin( (waitAnimationTimer + 1f)   * Mathf.PI * 4.0f) * waitScale1,
					blockManager.blockAttributeList[type].spriteScale.y + Mathf.Cos(  waitAnimationTimer * Mathf.PI * 4.0f) * waitScale1,
					blockManager.blockAttributeList[type].spriteScale.z);
				break;
			case 3:
				// sin(t·π) over the one-second timer is a single hump: x narrows and y grows by up
				// to 0.277 at mid-animation, with a fast jitter of 0.018 on x.
				sprite.transform.localScale				= new Vector3(
					blockManager.blockAttributeList[type].spriteScale.x + Mathf.Sin(waitAnimationTimer * Mathf.PI)          * -waitScale2 + Mathf.Sin(waitAnimationTimer * 300.0f) * waitScale3,
					blockManager.blockAttributeList[type].spriteScale.y + Mathf.Sin(waitAnimationTimer * Mathf.PI)          * +waitScale2,
					blockManager.blockAttributeList[type].spriteScale.z);
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Plain swap: cubic easing, no line sprite, no target override and no path.
	/// </summary>
	public void SwapStart(Block swapBlock, bool swapSuccess)
	{
		SwapStart(swapBlock, swapSuccess, iTween.EaseType.easeInOutCubic, false, false, Vector3.zero, false, null);
	}
	/// <summary>
	/// The sprite is placed at the partner's cell (or at lastPos when lastFlag is set) and then
	/// tweened home, so the block appears to slide in from there.
	/// </summary>
	public void SwapStart (Block swapBlock, bool swapSuccess, iTween.EaseType easeType, bool lineFlag, bool lastFlag, Vector3 lastPos, bool nadare = false, Vector3[] path = null)
	{
		this.swapSuccess			= swapSuccess;
		this.swapBlock				= swapBlock;
		
		if(lastFlag)
		{
			sprite.transform.localPosition	= lastPos - transform.localPosition;
		}
		else
		{
			sprite.transform.localPosition	= swapBlock.transform.localPosition - transform.localPosition;
		}
		// Raised per swap start; SwapFinish lowers it again.
		blockManager.swapTotal++;

		if(swapSuccess)
		{
			// If this block was already swapping, its earlier count is still outstanding, so the
			// new one is withdrawn and the block keeps a single count.
			if(status == Status.Swap)
			{
				blockManager.swapTotal--;
			}
			// The path variant needs at least two points; it moves in world space and takes 0.175
			// s per point, for example 0.7 s for four points.
			if (nadare && path != null && path.Length > 1) {
				iTween.MoveTo
				(
					sprite.gameObject,
					iTween.Hash
					(
						"path",					path,
						"islocal",				false,
						"time",					0.175f*path.Length,
						"easetype",				easeType,
						"oncompletetarget",		gameObject,
						"oncomplete",			"SwapFinish"
					)
				);
			} else {
				// Hashtable.Add throws on a duplicate key, so the old easetype entry is removed
				// first.
				tweenSwapTable.Remove("easetype");
				tweenSwapTable.Add("easetype",				easeType);
				iTween.MoveTo(sprite.gameObject,	tweenSwapTable);

				// The wide line sprite follows the same start offset and timing so it stays over
				// the block.
				if(lineFlag)
				{
					if(lastFlag)
					{
						lineSprite.transform.localPosition	= lastPos - transform.localPosition;
					}
					else
					{
						lineSprite.transform.localPosition	= swapBlock.transform.localPosition - transform.localPosition;
					}
					tweenSwapLineTable.Remove("easetype");
					tweenSwapLineTable.Add("easetype",			easeType);
					iTween.MoveTo(lineSprite.gameObject,		tweenSwapLineTable);
				}
			}
		}
		else
		{
			// A failed swap starts from offset zero; UpdateMove then drives the bounce from
			// swapTimer.
			blockPosX							= 0.0f;
			blockPosY							= 0.0f;
		}

		// Set last; the status setter stops sprite tweens only for values other than Swap, so the
		// tween just started keeps running.
		status								= Status.Swap;
	}
	
	/// <summary>
	/// Reached through the sprite tween's oncomplete, from UpdateMove after a failed bounce, and
	/// from EndBlackHoleTween. It resets the sprite and balances swapTotal, then checks this type's
	/// combo lists against the partner's type.
	/// </summary>
	public void SwapFinish()
	{
		status							= Status.Wait;
		swapTimer						= 0.0f;
		blockPos						= Vector3.zero;
		blockManager.judgeFlag			= true;
		blockManager.swapTotal--;

		sprite.transform.localScale		= blockManager.blockAttributeList[type].spriteScale;
		sprite.transform.localEulerAngles= Vector3.zero;
		sprite.transform.localPosition	= blockPos;
		// Sorting order comes from the blockBase template, undoing any raise applied while the
		// block moved.
		sprite.sortingOrder				= blockManager.blockBase.sprite.sortingOrder;
		hideSprite.sortingOrder			= blockManager.blockBase.hideSprite.sortingOrder;

		lineSprite.transform.localScale		= blockManager.blockAttributeList[type].spriteScale;
		lineSprite.transform.localEulerAngles= Vector3.zero;
		lineSprite.transform.localPosition	= blockPos;
		lineSprite.sortingOrder				= blockManager.blockBase.lineSprite.sortingOrder;

		#region 入れ替え時特殊ブロック作成

		// Line plus same-color: this block empties itself, the line partner upgrades to its "2"
		// variant, and every Normal block of the partner's color becomes a horizontal or vertical
		// line with even odds.
		for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeSameColorLineReleaseList.Count; i++)
		{
			if(blockManager.blockAttributeList[type].swapReleaseTypeSameColorLineReleaseList[i] == swapBlock.type)
			{
				SoundManager.PlaySe("SpecialMixLine", true);
				// status is already Wait at this point, so TypeChangeTweenStart is not refused for
				// being mid-swap.
				TypeChangeTweenStart((int)BlockManager.Type.Empty,false);

				switch(swapBlock.type)
				{
				case (int)BlockManager.Type.LineXRelease:
					swapBlock.TypeChangeTweenStart((int)BlockManager.Type.LineXRelease2,false);
					break;
				case (int)BlockManager.Type.LineYRelease:
					swapBlock.TypeChangeTweenStart((int)BlockManager.Type.LineYRelease2,false);
					break;
				}
				for(int j = 0; j < blockManager.blockTotalY; j++)
				{
					for(int k = 0; k < blockManager.blockTotalX; k++)
					{
						if(blockManager.blocks[j,k].type == (int)BlockManager.Type.Normal && blockManager.blocks[j,k].blockColor == swapBlock.blockColor)
						{
							if(UnityEngine.Random.Range(0,2) == 0)
							{
								blockManager.blocks[j,k].TypeChangeTweenStart((int)BlockManager.Type.LineXRelease2,false);
							}
							else
							{
								blockManager.blocks[j,k].TypeChangeTweenStart((int)BlockManager.Type.LineYRelease2,false);
							}
							blockManager.SetChangeFlagTrue();
							specialTypeChange = true;
						}
					}
				}
			}
		}

		// Bomb plus same-color: this block empties itself, a Bomb partner becomes NineBomb, and so
		// does every color-checked cell of the partner's color.
		for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeDoubleSameColorReleaseList.Count; i++)
		{
			if(blockManager.blockAttributeList[type].swapReleaseTypeDoubleSameColorReleaseList[i] == swapBlock.type)
			{
				SoundManager.PlaySe("SpecialMixBomb", true);
				TypeChangeTweenStart((int)BlockManager.Type.Empty,false);

				switch(swapBlock.type)
				{
				case (int)BlockManager.Type.Bomb:
					swapBlock.TypeChangeTweenStart((int)BlockManager.Type.NineBomb,false);
					break;
				}
				for(int j = 0; j < blockManager.blockTotalY; j++)
				{
					for(int k = 0; k < blockManager.blockTotalX; k++)
					{
						if(blockManager.blockAttributeList[blockManager.blocks[j,k].type].sameCheckFlag && !blockManager.blocks[j,k].sameCheckFlagStop && blockManager.blocks[j,k].blockColor == swapBlock.blockColor)
						{
							blockManager.blocks[j,k].TypeChangeTweenStart((int)BlockManager.Type.NineBomb,false);
							blockManager.SetChangeFlagTrue();
							specialTypeChange = true;
						}
					}
				}
			}
		}
    
		// 十字入れ替え時特殊ブロック作成
		for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeCrossReleaseList.Count; i++)
		{
			// This combo needs a partner; a null partner skips the entry.
			if(swapBlock == null)
			{
				continue;
			}
			// Only the block recorded as swapBlockPrev converts, so only one of the two swapped
			// blocks becomes the cross.
			if(blockManager.blockAttributeList[type].swapReleaseTypeCrossReleaseList[i] == swapBlock.type && blockManager.swapBlockPrev == this)
			{
				TypeChangeTweenStart((int)BlockManager.Type.CrossRelease2,false);
				blockManager.SetChangeFlagTrue();
				specialTypeChange = true;

				// The caught block, if any, is reset to Normal.
				if(blockManager.catchBlockPrev != null)
				{
					blockManager.catchBlockPrev.SetType((int)BlockManager.Type.Normal);
				}
			}
		}
		
		// 九 + 九 クロス作成
		for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeNineCrossReleaseList.Count; i++)
		{
			// Converts Normal and Bomb cells in the 3x3 around swapBlockPrev, clipped at the
			// edges: at (0,0) only the four cells in rows and columns 0–1 remain.
			if(blockManager.blockAttributeList[type].swapReleaseTypeNineCrossReleaseList[i] == swapBlock.type)
			{
				for(int j = 0; j < 3; j++)
				{
					int indexY = blockManager.swapBlockPrev.indexY - 1 + j ;
					if(indexY < 0 || indexY >= blockManager.blockTotalY)
					{
						continue;
					}

					for(int k = 0; k < 3; k++)
					{
						int indexX = blockManager.swapBlockPrev.indexX - 1 + k ;
						if(indexX < 0 || indexX >= blockManager.blockTotalX)
						{
							continue;
						}

						// クロスを置換
						if(blockManager.blocks[indexY,indexX].type == (int)BlockManager.Type.Normal || blockManager.blocks[indexY,indexX].type == (int)BlockManager.Type.Bomb)
						{
							blockManager.blocks[indexY,indexX].TypeChangeTweenStart((int)BlockManager.Type.CrossRelease2,false);
							blockManager.SetChangeFlagTrue();
							blockManager.blocks[indexY,indexX].specialTypeChange = true;
						}
					}
				}

				// The partner's overlay is set to the cross-release sprite.
				swapBlock.hideSprite.sprite					= SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.onSpriteNameCrossRelease);
			}
		}

		// Fires when the other swapped block, or the caught block, is a listed type; both checks
		// may pass in one call, and NineBomb's nineBombFlag keeps neighbours from being converted
		// twice.
		for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeNineBombList.Count; i++)
		{
			if(blockManager.swapBlockPrev != this && blockManager.swapBlockPrev != null && blockManager.blockAttributeList[type].swapReleaseTypeNineBombList[i] == blockManager.swapBlockPrev.type)
			{
				NineBomb(this);
			}
			if(blockManager.catchBlockPrev != this && blockManager.catchBlockPrev != null && blockManager.blockAttributeList[type].swapReleaseTypeNineBombList[i] == blockManager.catchBlockPrev.type)
			{
				NineBomb(this);
			}
		}

		// Every cell gets a release without chained specials; Normal cells that are not stopped
		// also get the rainbow effect.
		for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeAllReleaseList.Count; i++)
		{
			if(blockManager.blockAttributeList[type].swapReleaseTypeAllReleaseList[i] == swapBlock.type)
			{
				for(int j = 0; j < blockManager.blockTotalY; j++)
				{
					for(int k = 0; k < blockManager.blockTotalX; k++)
					{
						blockManager.blocks[j,k].ReleaseTweenStart(false,false);
						if(blockManager.blocks[j,k].type == (int)BlockManager.Type.Normal && !blockManager.blocks[j,k].releasePossibleStop)
						{
							blockManager.rainbowBlockEffect.Create(blockManager.blocks[j,k]);
							blockManager.SetChangeFlagTrue();
						}
					}
				}
			}
		}


		#endregion

		#region ブロック破裂

		// Releases this block with special chaining, which then sweeps the partner's color in
		// SpecialRelease.
		for(int i = 0; i < blockManager.blockAttributeList[type].swapReleaseTypeSameColorList.Count; i++)
		{
			if(blockManager.blockAttributeList[type].swapReleaseTypeSameColorList[i] == swapBlock.type)
			{
				ReleaseTweenStart();
			}
		}

		// Types with swapReleaseFlag release after every swap, whatever the partner.
		if(blockManager.blockAttributeList[type].swapReleaseFlag)
		{
			ReleaseTweenStart();
		}
		
		#endregion

		// ドアと鍵入れ替え時の処理
		if(swapBlock != null)
		{
			// In both orders BreakDoor receives the Key block; this block is then force-released
			// without chaining.
			if(type == (int)BlockManager.Type.Door && swapBlock.type == (int)BlockManager.Type.Key )
			{
				blockManager.BreakDoor(swapBlock, 0, LockDoor.LockType.Key);
				ReleaseTweenStart(false,true);
			}
			if(swapBlock.type == (int)BlockManager.Type.Door && type == (int)BlockManager.Type.Key)
			{
				blockManager.BreakDoor(this, 0, LockDoor.LockType.Key);
				ReleaseTweenStart(false,true);
			}
		}

		// リリース予約でblock空洞化
		if(blockManager.blockAttributeList[type].emptyFlag)
		{
			// Runs last so every combo above still sees this block before it is replaced.
			blockManager.BlockReleaseAndCreate(indexX,indexY);
		}
	}
	
	/// <summary>
	/// Turns the Normal cells in the 3x3 around block, clipped at the grid edges, into NineBomb,
	/// then converts block itself.
	/// </summary>
	private void NineBomb(Block block)
	{
		for(int j = 0; j < 3; j++)
		{
			int indexY = block.indexY - 1 + j ;
			if(indexY < 0 || indexY >= blockManager.blockTotalY)
			{
				continue;
			}

			// テーブルに通常ブロックがあれば登録
			for(int k = 0; k < 3; k++)
			{
				int indexX = block.indexX - 1 + k ;
				if(indexX < 0 || indexX >= blockManager.blockTotalX)
				{
					continue;
				}

				// Only Normal cells not yet flagged convert; other types in the area are left as
				// they are.
				if(blockManager.blocks[indexY,indexX].type == (int)BlockManager.Type.Normal && !blockManager.blocks[indexY,indexX].nineBombFlag)
				{
					blockManager.blocks[indexY,indexX].TypeChangeTweenStart((int)BlockManager.Type.NineBomb,false);
					blockManager.blocks[indexY,indexX].nineBombFlag = true;
					blockManager.blocks[indexY,indexX].specialTypeChange = true;
				}
			}	
		}

		SoundManager.PlaySe("SpecialMixBomb", true);
		// Called with this from SwapFinish; a second call in the same finish is refused by
		// releaseFlag and only records changeTypeTemp.
		block.TypeChangeTweenStart((int)BlockManager.Type.NineBomb,false);
		blockManager.SetChangeFlagTrue();
		specialTypeChange	= true;
	}
	
	#region リリース処理
	
	/// <summary>
	/// Fills the release scale and rotation tables once; Random.Range on ints returns -180 to 179,
	/// fixed for this block's lifetime.
	/// </summary>
	private void InitRelease()
	{
		tweenScaletable.Add("x",				0.5f);
		tweenScaletable.Add("y",				0.5f);
		tweenScaletable.Add("islocal",			true);
		tweenScaletable.Add("easetype",			iTween.EaseType.easeInOutCubic);
		tweenScaletable.Add("oncomplete",		"ReleaseTweenEnd");
		tweenScaletable.Add("oncompletetarget",	gameObject);
		
		tweenRotatetable.Add("z",				UnityEngine.Random.Range(-180,180));
		tweenRotatetable.Add("easetype",		iTween.EaseType.easeInOutCubic);
		tweenRotatetable.Add("islocal",			true);
	}

	/// <summary>
	/// Default release: chain specials and keep every gate.
	/// </summary>
	public void ReleaseTweenStart() {
		ReleaseTweenStart(true,false);
	}

	/// <summary>
	/// ブロック削除開始
	/// </summary>
	public void ReleaseTweenStart(bool specialReleaseFlag,bool forcing)
	{
		// Release runs at most once until releaseFlag is cleared.
		if(releaseFlag)
		{
			return;
		}
		// forcing skips the releasePossible, releasePossibleStop and Wait checks but not
		// releaseFlag or the clover check below.
		if (!forcing && (!blockManager.blockAttributeList[type].releasePossible || releasePossibleStop || status != Status.Wait)) {
			return;
		}
		// Clover cells never release here; sweeps break them through CheckCloverAndBreak instead.
		if (clover != null) {
			return;
		}
		// With a max life of 3, the first two hits leave 2 and 1 and only show damage; the third
		// hit reaches 0 and continues to the real release.
		AddLife(-1);
		if(lifePoint > 0)
		{
			blockManager.damageEffect.Create(this);
			// A damaged block enters Fall; fallTotal is raised only if it was not already falling,
			// so the landing's decrement stays balanced.
			if(status != Status.Fall)
			{
				blockManager.fallTotal++;
			}
			status = Status.Fall;
			return;
		}
		
		// From here on the block counts as released: score, effect, per-type start methods and
		// plate damage follow.
		releaseFlag					= true;
		blockManager.releaseFlag	= true;
		blockManager.releaseTotal++;
		blockManager.AddReleaseScore(this);

		ReleaseEffect.Create(this);
		
		#region ブロック毎のリリース時処理

		for(int i=0; i<blockManager.blockAttributeList[type].releaseTweenStartMethodList.Count; i++)
		{
			blockManager.blockAttributeList[type].releaseTweenStartMethodList[i].Send();
		}
		blockManager.releaseFinish++;
		if(blockManager.blockAttributeList[type].releaseChangeType.Count == 0)
		{
			AddPlateLife(-1);
		}

		// Releasing a block under a fully closed reborn lid (3) opens it back to 0.
		if (RebornCount == 3) {
			RebornCount = 0;
			SoundManager.PlaySe("RebornLockBreak", true);
		}

		#endregion
		
		#region 弾けフラグでイモ虫発生

		// Converts every cell on the board whose type is listed into Hinder, silencing its
		// particle first.
		if(blockManager.blockAttributeList[type].specialBlockToHinderList.Count > 0)
		{
			bool	changeSetFlag = false;
			for(int i = 0; i < blockManager.blockTotalY; i++)
			{
				for(int j = 0; j < blockManager.blockTotalX; j++)
				{
					for(int k = 0; k < blockManager.blockAttributeList[type].specialBlockToHinderList.Count; k++)
					{
						if(blockManager.blocks[i,j].type == blockManager.blockAttributeList[type].specialBlockToHinderList[k])
						{
							blockManager.blocks[i,j].particleFlag	= false;
							blockManager.blocks[i,j].TypeChangeTweenStart((int)BlockManager.Type.Hinder, false);
							changeSetFlag	= true;
						}
					}
				}
			}
		}
				
		#endregion
		
		// Chained specials run after this block is flagged, so sweeps that reach it again return
		// at once.
		if(specialReleaseFlag)
		{
			SpecialRelease();
		}
	}
	
	/// <summary>
	/// Runs the type's finish delegate when the release scale tween completes.
	/// </summary>
	private void ReleaseTweenEnd()
	{
		if(blockManager.blockAttributeList[type].releaseTweenFinishMethodListBlock != null)
		{
			blockManager.blockAttributeList[type].releaseTweenFinishMethodListBlock(this);
		}
	}
	
	/// <summary>
	/// ブロック削除（特殊）
	/// </summary>
	private void SpecialRelease()
	{
		#region 横列削除
				
		// Walks right, then left, from this column; a Stone is force-released and stops that
		// direction, a matching clover is broken and skipped. Example: in a 7-wide row, with this
		// block at column 3 and a Stone at 5, it releases 4, force-releases 5, stops, then
		// releases 2, 1 and 0.
		if(blockManager.blockAttributeList[type].lineXReleaseFlag)
		{
			for(int i = indexX + 1; i < blockManager.blockTotalX; i++)
			{
				if(CheckStone(blockManager.blocks[indexY,i]))
				{
					blockManager.blocks[indexY,i].ReleaseTweenStart(true,true);
					break;
				}
				else if(CheckCloverAndBreak(blockManager.blocks[indexY,i],swapBlock,false,true))
				{
					continue;
				}
				blockManager.blocks[indexY,i].ReleaseTweenStart();
			}
			for(int i = indexX - 1; i >= 0; i--)
			{
				if(CheckStone(blockManager.blocks[indexY,i]))
				{
					blockManager.blocks[indexY,i].ReleaseTweenStart(true,true);
					break;
				}
				else if(CheckCloverAndBreak(blockManager.blocks[indexY,i],swapBlock,false,true))
				{
					continue;
				}
				blockManager.blocks[indexY,i].ReleaseTweenStart();
			}
			blockManager.lineXReleaseEffect.Create(this);
		}
		
		#endregion
		
		#region 縦列削除
				
		// Same walk as the row sweep, but down then up the column.
		if(blockManager.blockAttributeList[type].lineYReleaseFlag)
		{
			for(int i = indexY + 1; i < blockManager.blockTotalY; i++)
			{
				if(CheckStone(blockManager.blocks[i,indexX]))
				{
					blockManager.blocks[i,indexX].ReleaseTweenStart(true,true);
					break;
				}
				else if(CheckCloverAndBreak(blockManager.blocks[i,indexX],swapBlock,false,true))
				{
					continue;
				}
				blockManager.blocks[i,indexX].ReleaseTweenStart();
			}
			for(int i = indexY - 1; i >= 0; i--)
			{
				if(CheckStone(blockManager.blocks[i,indexX]))
				{
					blockManager.blocks[i,indexX].ReleaseTweenStart(true,true);
					break;
				}
				else if(CheckCloverAndBreak(blockManager.blocks[i,indexX],swapBlock,false,true))
				{
					continue;
				}
				blockManager.blocks[i,indexX].ReleaseTweenStart();
			}
			blockManager.lineYReleaseEffect.Create(this);
		}
		
		#endregion
		
		#region 同色削除

		// Every color-checked, unstopped cell of this block's color is released; this block is
		// already flagged, so it returns at once.
		if(blockManager.blockAttributeList[type].sameColorReleaseFlag)
		{
			for(int i = 0; i < blockManager.blockTotalY; i++)
			{
				for(int j = 0; j < blockManager.blockTotalX; j++)
				{
					if(blockManager.blocks[i,j].blockColor == blockColor
						&& blockManager.blockAttributeList[blockManager.blocks[i,j].type].sameCheckFlag
						&& !blockManager.blocks[i,j].sameCheckFlagStop)
					{
						blockManager.blocks[i,j].ReleaseTweenStart();
					}
				}
			}
		}
		
		#endregion

		// A non-empty swap-same-color list sweeps the partner's color; with no partner, swapBlock
		// is set to this block and its own color is used.
		if(blockManager.blockAttributeList[type].swapReleaseTypeSameColorList.Count > 0)
		{
			if(swapBlock == null)
			{
				swapBlock = this;
			}

			for(int i = 0; i < blockManager.blockTotalY; i++)
			{
				for(int j = 0; j < blockManager.blockTotalX; j++)
				{
					if(blockManager.blocks[i,j].blockColor == swapBlock.blockColor
						&& blockManager.blockAttributeList[blockManager.blocks[i,j].type].sameCheckFlag
						&& !blockManager.blocks[i,j].sameCheckFlagStop)
					{
						blockManager.blocks[i,j].ReleaseTweenStart();
						
						if(blockManager.blocks[i,j].type == (int)BlockManager.Type.Normal)
						{
							blockManager.rainbowBlockEffect.Create(blockManager.blocks[i,j]);
						}
					}
					else if (blockManager.blocks[i,j].colorFlower > 0 && blockManager.blocks[i,j].colorFlower-1 == swapBlock.blockColor
						&& !blockManager.blocks[i,j].sameCheckFlagStop)
					{
						blockManager.blocks[i,j].ReleaseTweenStart();
					}
					else if (CheckCloverAndBreak(blockManager.blocks[i,j],swapBlock,true,false))
					{
					}
				}
			}
			blockManager.rainbowBlockEffect.Create(this);
		}

		// Color hammer sweeps this block's own color with the same flower and clover rules.
		if (blockManager.blockAttributeList[type].ColorHammerFlag) {
			for(int i = 0; i < blockManager.blockTotalY; i++)
			{
				for(int j = 0; j < blockManager.blockTotalX; j++)
				{
					if(blockManager.blocks[i,j].blockColor == blockColor
						&& blockManager.blockAttributeList[blockManager.blocks[i,j].type].sameCheckFlag
						&& !blockManager.blocks[i,j].sameCheckFlagStop)
					{
						blockManager.blocks[i,j].ReleaseTweenStart();
						
						if(blockManager.blocks[i,j].type == (int)BlockManager.Type.Normal)
						{
							blockManager.rainbowBlockEffect.Create(blockManager.blocks[i,j]);
						}
					}
					else if (blockManager.blocks[i,j].colorFlower > 0 && blockManager.blocks[i,j].colorFlower-1 == blockColor
						&& !blockManager.blocks[i,j].sameCheckFlagStop)
					{
						blockManager.blocks[i,j].ReleaseTweenStart();
					}
					else if (CheckCloverAndBreak(blockManager.blocks[i,j],swapBlock,true,false))
					{
					}
				}
			}
			blockManager.rainbowBlockEffect.Create(this);
		}
		
		#region ９削除
		
		// Covers the 3x3 around this block, clipped at the edges; a Stone is force-released but
		// does not stop the sweep.
		if(blockManager.blockAttributeList[type].nineReleaseFlag)
		{
			for(int i = indexY - 1; i <= indexY + 1; i++)
			{
				if(i < 0 || i >= blockManager.blockTotalY)
				{
					continue;
				}

				for(int j = indexX - 1; j <= indexX + 1; j++)
				{
					if(j < 0 || j >= blockManager.blockTotalX)
					{
						continue;
					}

					if(CheckStone(blockManager.blocks[i,j]))
					{
						blockManager.blocks[i,j].ReleaseTweenStart(true,true);
					}
					else if (!CheckCloverAndBreak(blockManager.blocks[i,j],swapBlock,false,true))
					{
						blockManager.blocks[i,j].ReleaseTweenStart();
					}

					// Both callers set releaseFlag before calling SpecialRelease, so on those
					// paths every cell in the area gets bombReleaseFlag.
					if(releaseFlag)
					{
						blockManager.blocks[i,j].bombReleaseFlag	= true;
					}
				}
			}
			blockManager.nineReleaseEffect.Create(this);
		}
		
		#endregion
		
		#region ランダム削除

		// Collects every cell of the listed types, then picks up to 7 without repeats; a pick is
		// removed from the list even if its release is refused.
		if(blockManager.blockAttributeList[type].randomReleaseFlag)
		{
			List<Block>	blockList	= new List<Block>();
			for(int j = 0; j < blockManager.blockTotalY; j++)
			{
				for(int k = 0; k < blockManager.blockTotalX; k++)
				{
					if(	   blockManager.blocks[j,k].type == (int)BlockManager.Type.Normal
						|| blockManager.blocks[j,k].type == (int)BlockManager.Type.BlackHoleKeep
						|| blockManager.blocks[j,k].type == (int)BlockManager.Type.LineXRelease
						|| blockManager.blocks[j,k].type == (int)BlockManager.Type.LineYRelease
						|| blockManager.blocks[j,k].type == (int)BlockManager.Type.CrossRelease
						|| blockManager.blocks[j,k].type == (int)BlockManager.Type.Bomb
						|| blockManager.blocks[j,k].type == (int)BlockManager.Type.SameColorRelease)
					{
						blockList.Add(blockManager.blocks[j,k]);
					}
				}
			}
			for(int j = 0; j < RandomReleaseNum; j++)
			{
				if(blockList.Count <= 0)
				{
					break;
				}
				Block	releaseBlock = blockList[UnityEngine.Random.Range(0,blockList.Count)];
				releaseBlock.ReleaseTweenStart();
				blockList.Remove(releaseBlock);
				blockManager.timeBombBlockEffect.Create(releaseBlock, releaseBlock);
			}
			blockManager.timeBombBlockEffect.Create(this, this);
		}
		
		#endregion
		
		#region プラス削除

		// Checks right, left, row +1 and row −1 in that order; GetBlock returns null off the grid,
		// and a Stone ends the loop, so later neighbours are skipped.
		if(blockManager.blockAttributeList[type].plusReleaseFlag)
		{
			List<Block>	blockList	= new List<Block>();

			int indexX = this.indexX;
			int indexY = this.indexY;
			
			blockList.Add(GetBlock(indexX + 1, indexY    ));
			blockList.Add(GetBlock(indexX - 1, indexY    ));
			blockList.Add(GetBlock(indexX    , indexY + 1));
			blockList.Add(GetBlock(indexX    , indexY - 1));

			for(int i = 0,im = blockList.Count; i < im; i++)
			{
				if(blockList[i] == null)
				{
					continue;
				}

				if(CheckStone(blockList[i]))
				{
					blockList[i].ReleaseTweenStart(true,true);
					break;
				}
				else if (CheckCloverAndBreak(blockList[i],swapBlock,false,true))
				{
					continue;
				}
				blockList[i].ReleaseTweenStart();
			}
		}
		
		#endregion
	}
	/// <summary>
	/// x is the column and y the row; returns null outside the grid instead of throwing.
	/// </summary>
	private Block GetBlock(int x, int y)
	{
		if(x < 0 || x >= blockManager.blockTotalX)
		{
			return null;
		}
		if(y < 0 || y >= blockManager.blockTotalY)
		{
			return null;
		}
		return blockManager.blocks[y,x];
	}
	
	#endregion
	
	#region クリアブロック処理
	
	/// <summary>
	/// クリアブロック削除開始
	/// </summary>
	public void ClearBlockTweenStart()
	{
		// Only a waiting block can clear, which is why UpdateMove calls this after setting Wait.
		if(status != Status.Wait)
		{
			return;
		}
		// Every cell below in this column must be passable; any other cell aborts. A block in the
		// last row passes because the loop is empty.
		for(int i = indexY + 1; i < blockManager.blockTotalY; i++)
		{
			if(blockManager.blockAttributeList[blockManager.blocks[i,indexX].type].throughFlag)
			{
				continue;
			}
			return;
		}
		
		blockManager.rainbowBlockEffect.Create(this);
		blockManager.fallTotal++;
		// Colors 0, 1 and 2 each have their own total and exist counter; other colors only lower
		// clearBlockExist.
		switch(blockColor)
		{
		case 0:
			blockManager.clearBlockATotal--;
			blockManager.clearBlockAExist--;
			break;
		case 1:
			blockManager.clearBlockBTotal--;
			blockManager.clearBlockBExist--;
			break;
		case 2:
			blockManager.clearBlockCTotal--;
			blockManager.clearBlockCExist--;
			break;
		}
		// fallTotal is raised around BlockReleaseAndCreate and lowered right after, so it is
		// higher only while that call runs.
		blockManager.clearBlockExist--;
		blockManager.BlockReleaseAndCreate(indexX,indexY);
		blockManager.fallTotal--;
		SoundManager.PlaySe("ClearBlock", false);
	}
	
	public void ClearBlockTweenEnd()
	{
	}
	
	#endregion

	#region タイプ(種別)変更処理

	/// <summary>
	/// Holds a type change that TypeChangeTweenStart refused; set back to 0 once a change is
	/// accepted.
	/// </summary>
	public int changeTypeTemp { get; set; }

	/// <summary>
	/// ブロックの色を変更する。
	/// </summary>
	/// <param name="color">Color.</param>
	public void ChangeBlockColor(int color)
	{
		blockColor			= color;

		// An empty sprite list makes the sprite fully transparent, since white × 0 has alpha 0.
		if(blockManager.blockAttributeList[type].spriteNames.Count == 0)
		{
			sprite.color		= Color.white * 0.0f;
		}
		else if(blockManager.blockAttributeList[type].spriteNames.Count > color)
		{
			sprite.sprite		= SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.blockAttributeList[type].spriteNames[color]);
			sprite.color		= Color.white * 1.0f;
		}
		else
		{
			sprite.sprite		= SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.blockAttributeList[type].spriteNames[0]);
			sprite.color		= Color.white * 1.0f;
		}

		// For flowers, the sprite name swaps the seed token for the color-seed token, drops
		// "(Clone)", and appends "_" plus the flower number.
		if (colorFlower != 0)
		{
			string	colorSpriteName	= sprite.sprite.name.Replace(blockManager.spriteNamesSeedNo,blockManager.spriteNamesColorSeedNo).Replace("(Clone)",string.Empty);
					colorSpriteName	= colorSpriteName + "_" + colorFlower;
			sprite.sprite		= SpriteAtlasHolder.Instance.GetPuzzleSprite(colorSpriteName);
		}

		// Resets scale, which also clears any idle squash.
		sprite.transform.localScale = blockManager.blockAttributeList[type].spriteScale;
	}
	
	/// <summary>
	/// Writes type directly, without SetType, so sprite, life, overlay and line sprites keep their
	/// current state.
	/// </summary>
	public void SetSameCorlorType() {
		type = (int)BlockManager.Type.ColorHammer;
	}

	/// <summary>
	/// ブロックの種別を変更する。
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetType(int type)
	{
		// Full refresh: sprite, overlay and background, with life and time-bomb counts reset from
		// the attribute.
		SetType(type, true, true);
	}
	
	/// <summary>
	/// ブロックの種別を変更する。0:スプライト名, 1:LifePoint, 2:Background
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetType(int type, bool spriteChangeFlag, bool initLifeFlag)
	{
		this.type					= type;

		// Types with fewer sprite names than the current color fall back to color 0; onlyColor
		// then overrides either value.
		if(blockManager.blockAttributeList[type].spriteNames.Count <= blockColor)
		{
			blockColor				= 0;
		}

		if(blockManager.blockAttributeList[type].onlyColor != -1)
		{
			blockColor				= blockManager.blockAttributeList[type].onlyColor;
		}

		// Only a life reset copies the time-bomb countdown; otherwise the running count is kept.
		if(initLifeFlag)
		{
			timeBombCount			= blockManager.blockAttributeList[type].timeBombCount;
		}

		if(spriteChangeFlag)
		{
			ChangeBlockColor(blockColor);

			// The bonus material is chosen by color when one exists; otherwise the particle plays
			// with its current material.
			if(blockManager.blockAttributeList[type].bonusParticleMaterialList.Count > 0)
			{
				if(blockManager.blockAttributeList[type].bonusParticleMaterialList.Count > blockColor)
				{
					bonusParticle.GetComponent<Renderer>().material = blockManager.blockAttributeList[type].bonusParticleMaterialList[blockColor];
				}
				bonusParticle.Play();
			}
			else
			{
				bonusParticle.Stop();
			}

			if(!string.IsNullOrEmpty(blockManager.blockAttributeList[type].onSpriteName))
			{
				if(!hideSprite.gameObject.activeSelf)
				{
					hideSprite.gameObject.SetActive(true);
				}

				// The overlay sprite is reloaded only when its name differs, so repeated SetType
				// calls do not fetch it again.
				if(hideSprite.sprite == null || hideSprite.sprite.name != blockManager.blockAttributeList[type].onSpriteName)
				{
					hideSprite.sprite			= SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.blockAttributeList[type].onSpriteName);
				}

				// Time-bomb types show the countdown sprite while the count is above 0 and hide
				// the overlay once it reaches 0.
				if(blockManager.blockAttributeList[type].timeBombCount > 0)
				{
					if(timeBombCount > 0)
					{
						hideSprite.sprite		= SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.GetTimeBombSprite(timeBombCount));
					}
					else
					{
						hideSprite.gameObject.SetActive(false);
					}
				}

				hideSprite.transform.localScale	= blockManager.blockAttributeList[type].onSpriteScale;
			}
			else if(hideSprite.gameObject.activeSelf)
			{
				hideSprite.gameObject.SetActive(false);
			}

			if(background.activeSelf != blockManager.blockAttributeList[type].backgroundUse)
			{
				background.SetActive(blockManager.blockAttributeList[type].backgroundUse);
			}
		}
		
		// Life is reset only when asked, but SetLife always runs so the bar matches the new type's
		// maximum.
		if(initLifeFlag)
		{
			lifePoint				= blockManager.blockAttributeList[type].lifePoint;
		}
		SetLife(lifePoint);

		// Refreshes line sprites, since the new type may change whether the line is shown.
		SetLineSprite();
	}
	
	/// <summary>
	/// Starts from Normal, then each type with odds N rolls 1 in N; a later success overrides an
	/// earlier one. With N = 20 the roll Random.Range(0,20) == 0 succeeds 5% of the time.
	/// </summary>
	public void TypeRandom()
	{
		SetType((int)BlockManager.Type.Normal);
		for(int i = 0; i < blockManager.blockAttributeList.Count; i++)
		{
			if(blockManager.blockAttributeList[i].autoCreateProbability != 0 && UnityEngine.Random.Range(0,blockManager.blockAttributeList[i].autoCreateProbability) == 0)
			{
				SetType(i);
			}
		}
	}
	
	/// <summary>
	/// Type change that also chains specials of the current type.
	/// </summary>
	public void TypeChangeTweenStart(int changeType)
	{
		TypeChangeTweenStart(changeType,true);
	}

	public void TypeChangeTweenStart(int changeType,bool specialReleaseFlag)
	{
		// A block that is released, unreleasable, stopped, an enemy, or not waiting keeps its type
		// and only records the request in changeTypeTemp.
		if(releaseFlag || !blockManager.blockAttributeList[type].releasePossible || releasePossibleStop || blockManager.blockAttributeList[type].enemyFlag || status != Status.Wait)
		{
			changeTypeTemp	= changeType;
			return;
		}

		// サウンド再生
		if(changeType == (int)BlockManager.Type.SameColorRelease || changeType == (int)BlockManager.Type.SameColorRelease2)
		{
			SoundManager.PlaySe("RainbowBlockCreate", true);
		}
		else if(changeType == (int)BlockManager.Type.Bomb || changeType == (int)BlockManager.Type.NineBomb || changeType == (int)BlockManager.Type.LineXRelease || changeType == (int)BlockManager.Type.LineXRelease2 || changeType == (int)BlockManager.Type.LineYRelease || changeType == (int)BlockManager.Type.LineYRelease2)
		{
			SoundManager.PlaySe("SpecialBlockCreate", true);
		}
		else if(changeType == (int)BlockManager.Type.CrossRelease || changeType == (int)BlockManager.Type.CrossRelease2)
		{
			SoundManager.PlaySe("SpecialMixLine", true);
		}

		// Accepted: the same counters, score and plate damage as a release follow, and releaseFlag
		// stays set until the block is reset or recolored.
		changeTypeTemp			= 0;

		this.changeType			= changeType;

		releaseFlag				= true;
		blockManager.releaseFlag= true;

		blockManager.releaseTotal++;
		blockManager.AddReleaseScore(this);

		// Stops tweens on this root object, not on the sprite child.
		iTween.Stop(gameObject);
		TypeChangeEffect.Create(this);
		
		blockManager.releaseFinish++;

		if(blockManager.blockAttributeList[type].releaseChangeType.Count == 0)
		{
			AddPlateLife(-1);
		}

		if (RebornCount == 3) {
			RebornCount = 0;
			SoundManager.PlaySe("RebornLockBreak", true);
		}

		if(specialReleaseFlag)
		{
			SpecialRelease();
		}
	}

	private void TypeChangeTweenEnd()
	{
	}

	/// <summary>
	/// Shrinks the sprite to 0.01 over 2 s while it spins to a random angle over 1.8 s;
	/// ResetTweenEnd runs when the shrink finishes.
	/// </summary>
	public void ResetTweenStart()
	{
		float resetTime			= 2.0f;

		System.Collections.Hashtable	tweenScaletable			= new System.Collections.Hashtable();
		tweenScaletable.Add("x",							0.01f);
		tweenScaletable.Add("y",							0.01f);
		tweenScaletable.Add("time",							resetTime);
		tweenScaletable.Add("islocal",						true);
		tweenScaletable.Add("easetype",						iTween.EaseType.easeInOutCubic);
		tweenScaletable.Add("oncomplete",					"ResetTweenEnd");
		tweenScaletable.Add("oncompletetarget",				gameObject);
		
		System.Collections.Hashtable	tweenRotatetable		= new System.Collections.Hashtable();
		tweenRotatetable.Add("z",							UnityEngine.Random.Range(-180,180));
		tweenRotatetable.Add("time",						resetTime - 0.2f);
		tweenRotatetable.Add("easetype",					iTween.EaseType.easeInOutCubic);
		tweenRotatetable.Add("islocal",						true);

		iTween.ScaleTo(sprite.gameObject, tweenScaletable);
		iTween.RotateTo(sprite.gameObject, tweenRotatetable);
	}

	/// <summary>
	/// Each finished block lowers resetBlockCount; the one that brings it to 0 rebuilds the board
	/// and starts falling.
	/// </summary>
	private void ResetTweenEnd()
	{
		blockManager.resetBlockCount--;

		releaseFlag				= false;
		sprite.transform.localScale	= blockManager.blockAttributeList[type].spriteScale;
		sprite.transform.localEulerAngles	= blockManager.blockBase.sprite.transform.localEulerAngles;

		particle.Play();

		if(blockManager.resetBlockCount == 0)
		{
			blockManager.CreateBlocks();
			this.status	= Status.Fall;
			// Paired with the landing decrement in UpdateMove.
			blockManager.fallTotal++;
		}
	}
	
	#endregion

	#region ライフ変更

	public void AddLife(int point)
	{
		// Relative change; the result goes through SetLife, which redraws the bar.
		SetLife(lifePoint+point);
	}
	public void SetLife(int point)
	{
		// The bar is shown only for types with more than one hit that are not bosses.
		bool flag			= blockManager.blockAttributeList[type].lifePoint > 1 && !blockManager.blockAttributeList[type].bossFlag;
		if(life.activeSelf != flag)
		{
			life.SetActive(flag);
		}
		lifePoint			= point;
		// Bar width is current over max life: 2 of 3 gives an x scale of about 0.667.
		lifeValue.transform.localScale = new Vector3(lifePoint / (float)blockManager.blockAttributeList[type].lifePoint,1,1);
	}

	#endregion

	#region パーティクル

	public bool particleFlag
	{
		get {
			return particleFlagValue;
		}
		set {
			// Cleared before a cell is converted to Hinder during a release.
			particleFlagValue = value;
		}
	}
	
	public void UpdateParticle()
	{
		// The material is swapped only while the particle is stopped, so a running burst keeps its
		// look; a per-type material wins over the per-color default.
		if(particle.isStopped)
		{
			if(blockManager.blockAttributeList[type].explosionMaterial != null)
			{
				particle.GetComponent<Renderer>().material	= blockManager.blockAttributeList[type].explosionMaterial;
			}
			else
			{
				particle.GetComponent<Renderer>().material	= blockManager.particleMaterials[blockColor];
			}
		}
	}

	#endregion

	#region プレート制御

	/// <summary>プレートライフ int</summary>
	public	int			plateLife			{ get; private set;}
	
	/// <summary>
	/// Hides the plate at start unless it has life, is a loop plate, or shows a lock door.
	/// </summary>
	private void InitPlate()
	{
		if(plateSprite != null)
		{
			if(plateLife <= 0 && !loopPlateFlag && !lockDoorFlag)
			{
				plateSprite.gameObject.SetActive(false);
			}
		}
	}

	private	void AddPlateLife(int point)
	{
		// Plate changes happen only while BlockManager allows them and the cell has a plate
		// sprite.
		if(!blockManager.plateChangeFlag)
		{
			return;
		}

		if(plateSprite == null)
		{
			return;
		}

		// A lit plate loses life; at 0 a loop plate lowers loopPlateTotal and stays visible, while
		// a normal plate lowers plateTotal and hides. Either way the explosion plays.
		if(plateLife > 0)
		{
			plateLife		+= point;
			if(plateLife <= 0)
			{
				if(loopPlateFlag && blockManager.plateChangeFlag)
				{
					blockManager.loopPlateTotal--;
				}
				else
				{
					blockManager.plateTotal--;
					plateSprite.gameObject.SetActive(false);
				}
				plateExplosion.GetComponent<Renderer>().material = blockManager.plateExplosionMaterial;
				plateExplosion.Play();
			}
		}
		else
		{
			// For an unlit plate, a loop plate negates the point, so a release relights it: a loop
			// plate toggles between 1 and 0 on each release. A normal plate goes below 0 and is
			// clamped back.
			if(loopPlateFlag)
			{
				point		= -point;
			}
			plateLife	+= point;
			if(plateLife > 0)
			{
				plateSprite.gameObject.SetActive(true);
			}
			if(loopPlateFlag && blockManager.plateChangeFlag)
			{
				blockManager.loopPlateTotal++;
			}
		}

		// Keeps plate life at 0 or above.
		if(plateLife < 0)
		{
			plateLife = 0;
		}
		UpdatePlateSprite();
	}

	/// <summary>
	/// Sets the value directly; from a lit state a non-loop plate set to 0 or below hides, while
	/// from an unlit state the active state is left unchanged here.
	/// </summary>
	public void SetPlateLife(int point)
	{
		if(!blockManager.plateChangeFlag)
		{
			return;
		}

		if(plateSprite == null)
		{
			return;
		}

		if(plateLife > 0)
		{
			plateLife		= point;

			if(plateLife <= 0 && !loopPlateFlag)
			{
				plateSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			plateLife	= point;
		}

		if(plateLife < 0)
		{
			plateLife = 0;
		}

		UpdatePlateSprite();
	}

	private	void UpdatePlateSprite()
	{
		if(!blockManager.plateChangeFlag)
		{
			return;
		}

		// Loop plates load their first frame only once (loopInit); a normal plate uses
		// plateSpriteNames[life − 1], so life 2 reads index 1 and the array must cover the highest
		// life used.
		if(plateLife > 0)
		{
			if(loopPlateFlag)
			{
				if(!loopInit)
				{
					loopInit = true;
					plateSprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.LoopPanelSprite[0]);
				}
			}
			else
			{
				plateSprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.plateSpriteNames[plateLife-1]);
			}
		}
		else
		{
			// An unlit normal plate is made transparent rather than deactivated here.
			if(!loopPlateFlag)
			{
				plateSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			}
		}
	}

	private void UpdateLoopPlateAnimation()
	{
		if(!loopPlateFlag)
		{
			return;
		}
		// && binds tighter than ||: a lit plate animates until frame 0 shows, an unlit one until
		// the middle frame (Length / 2) shows. With 8 frames the targets are 0 and 4.
		if(plateLife > 0 && plateSprite.sprite.name.Replace("(Clone)",string.Empty) != blockManager.LoopPanelSprite[0] ||
			plateLife <= 0 && plateSprite.sprite.name.Replace("(Clone)",string.Empty) != blockManager.LoopPanelSprite[blockManager.LoopPanelSprite.Length / 2])
		{
			loopAnimeTimer += Time.deltaTime;
			// Advances one frame every 0.1 s, wrapping the index past the last frame.
			if(loopAnimeTimer >= LoopAnimeTime)
			{
				loopAnimeTimer				= 0.0f;
				loopAnimeIndex++;
				if(loopAnimeIndex >= blockManager.LoopPanelSprite.Length)
				{
					loopAnimeIndex			-= blockManager.LoopPanelSprite.Length;
				}
				plateSprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.LoopPanelSprite[loopAnimeIndex]);
			}
		}
	}

	#endregion

	#region Lock制御

	/// <summary>
	/// ロックの有効フラグ Set get 使用
	/// Set時 Lockの表示も変更
	/// </summary>
	public bool lock2Flag
	{
		get {return lock2FlagValue;}
		set
		{
			lock2FlagValue = value;
			// The sprite's active state always follows the flag.
			lock2Sprite.gameObject.SetActive(value);
		}
	}
	
	/// <summary>
	/// ロックの向き番号 Set get 使用
	/// </summary>
	public int lock2AngleType
	{
		get {return lock2AngleTypeValue;}
		set
		{
			lock2AngleTypeValue	= value;
			// Values map to 0, 90, 180 and 270 degrees in UpdateLock2; incrementing past 3 wraps
			// back to 0.
			lock2AngleTypeValue %= 4;
		}
	}
	
	/// <summary>
	/// ロックの横判定
	/// true 横
	/// false 縦
	/// </summary>
	public bool lock2IsXFlag
	{
		// Even angle types count as horizontal, odd ones as vertical.
		get {return (lock2AngleType % 2) == 0;}
		set
		{
			// Switching orientation turns the lock a quarter turn; setting the same orientation
			// does nothing.
			if(lock2IsXFlag == value) return;
			lock2AngleType++;
		}
	}
	
	// 初期設定
	private void InitLock2()
	{
		// Applies the initial flag to the sprite without going through the property.
		lock2Sprite.gameObject.SetActive(lock2FlagValue);
	}
    
	/// <summary>
	/// Eases the lock 20% of the way toward its target angle each physics step; when the gap
	/// exceeds 180°, 360° is subtracted to take the short way. Example: target 0 and current 350
	/// give -10, then -8; target 90 and current 0 give 18.
	/// </summary>
	public void UpdateLock2()
	{
		if(lock2Flag)
		{
			Vector3 angle		= lock2Sprite.transform.localEulerAngles;
			if(Mathf.Abs((lock2AngleTypeValue * 90.0f) - angle.z) > 180.0f)
			{
				angle.z			-= 360.0f;
			}
			angle.z				+= ((lock2AngleTypeValue * 90.0f) - angle.z) * 0.2f;
			lock2Sprite.transform.localEulerAngles	= angle;
		}
	}

	/// <summary>
	/// スワップ判定 Lockの向き参照して判定
	/// </summary>
	/// <returns><c>true</c>, if swap success check was lock2ed, <c>false</c> otherwise.</returns>
	/// <param name="swapBlock">Swap block.</param>
	public bool Lock2SwapSuccessCheck(Block swapBlock)
	{
		if(!lock2Flag)
		{
			return true;
		}
		
		// A horizontal lock only allows a partner in the same column, a vertical one only a
		// partner in the same row; a block without a lock always passes.
		if(lock2IsXFlag)
		{
			return indexX - swapBlock.indexX == 0;
		}
		else
		{
			return indexY - swapBlock.indexY == 0;
		}
	}

	public static bool Lock2SwapSuccessCheck(Block blockA,Block blockB)
	{
		// A swap is allowed only if each block's lock accepts the other.
		return blockA.Lock2SwapSuccessCheck(blockB)
			&& blockB.Lock2SwapSuccessCheck(blockA);
	}

	#endregion

	#region 一直線さん制御

	/// <summary>
	/// behaviourのactiveと供用なので直接参照しないこと
	/// </summary>
	public bool lineFlag
	{
		get {return lineFlagValue;}
		set
		{
			// SetLineSprite acts only while the flag is true, so clearing it leaves the line
			// sprites as they are.
			lineFlagValue	= value;
			SetLineSprite();
		}
	}
	
	private void SetLineSprite()
	{
		if(!lineFlagValue)
		{
			return;
		}
		
		// The line sprites are shown unless BlockManager reports this block's type as one that
		// hides them; objects are touched only when the state changes.
		lineDispFlag						= !blockManager.CheckNotLineMoveType(this);
		if(lineDispFlag != lineSprite.gameObject.activeSelf)
		{
			lineSprite.gameObject.SetActive(lineDispFlag);

			// Spark sprites follow the direction flags, and each spark copies the shared breathing
			// curve when both it and the source exist.
			if(lineXFlag)
			{
				lineXSprite.gameObject.SetActive(lineDispFlag);
				if(lineDispFlag && blockManager.lineMoveColor != null)
				{
					BreathMoveColor	breathMoveColor	= lineXSprite.GetComponent<BreathMoveColor>();
					if(breathMoveColor != null)
					{
						breathMoveColor.animationCurve	= blockManager.lineMoveColor.animationCurve;
					}
				}
			}
			if(lineYFlag)
			{
				lineYSprite.gameObject.SetActive(lineDispFlag);
				if(lineDispFlag && blockManager.lineMoveColor != null)
				{
					BreathMoveColor	breathMoveColor	= lineYSprite.GetComponent<BreathMoveColor>();
					if(breathMoveColor != null)
					{
						breathMoveColor.animationCurve	= blockManager.lineMoveColor.animationCurve;
					}
				}
			}
		}
	}

	#endregion
	
	#region ブラックホール

	// 初期設定
	private void InitBlackHole()
	{
		// Stored so MoveObjectTweenScaleEnd can grow moveObject back to its original size.
		defaultScaleMoveObject			= moveObject.transform.localScale;
	}

	/// <summary>
	/// ブラックホール演出開始
	/// </summary>
	/// <param name="blackHoleObject">Black hole object.</param>
	public void StartBlackHoleTween(GameObject blackHoleObject, BlockManager.Type changeType)
	{
		// Only one black-hole sequence runs per block at a time.
		if(blackHoleAnimeFlag)
		{
			return;
		}

		blackHoleAnimeFlag				= true;

		// Raised here and lowered by the SwapFinish that EndBlackHoleTween calls.
		blockManager.swapTotal++;
		this.blackHoleObject			= blackHoleObject;
		this.blackHoleChangeType		= changeType;

		blackHoleObject.SetActive(true);
		// The hole first travels to this block's local position in 0.5 s; its oncomplete starts
		// BlackHoleTweenFirst.
		iTween.MoveTo(blackHoleObject,iTween.Hash
		(
			"x",							transform.localPosition.x,
			"y",							transform.localPosition.y,
			"z",							transform.localPosition.z,
			"islocal",						true,
			"time",							blackHoleScaleTime,
			"easetype",						sclEndEaseType,
			"oncompletetarget",				gameObject,
			"oncomplete",					"BlackHoleTweenFirst"
		));
		// Swap status keeps UpdateMove idle and makes the block fail Wait checks until the effect
		// ends.
		status							= Status.Swap;
		blockManager.blackHoleAnimeNum++;
	}
	/// <summary>
	/// Starts three parallel 0.5 s tweens: moveObject shrinks to 0, the hole turns +180°, and
	/// moveObject turns -180°.
	/// </summary>
	private void BlackHoleTweenFirst()
	{
		iTween.ScaleTo(moveObject,iTween.Hash
		(
			"x",							0,
			"y",							0,
			"z",							0,
			"islocal",						true,
			"time",							blackHoleScaleTime,
			"easetype",						sclEaseType,
			"oncompletetarget",				gameObject,
			"oncomplete",					"MoveObjectTweenScaleEnd"
		));
		
		iTween.RotateTo(blackHoleObject.gameObject,iTween.Hash
		(
			"z",							blackHoleRotValue,
			"islocal",						true,
			"time",							blackHoleScaleTime,
			"easetype",						rotEaseType,
			"oncompletetarget",				gameObject,
			"oncomplete",					"BlackHoleTweenRotateEnd"
		));
		
		iTween.RotateTo(moveObject,iTween.Hash
		(
			"z",							-blackHoleRotValue,
			"islocal",						true,
			"time",							blackHoleScaleTime,
			"easetype",						rotEaseType,
			"oncompletetarget",				gameObject,
			"oncomplete",					"MoveObjectTweenRotateEnd"
		));
	}
	private void BlackHoleTweenScaleEnd()
	{
		iTween.ScaleTo(blackHoleObject.gameObject,iTween.Hash
		(
			"x",							0,
			"y",							0,
			"z",							0,
			"islocal",						true,
			"time",							blackHoleScaleTime,
			"easetype",						sclEaseType
		));
	}
	/// <summary>
	/// The hole turns back to 0 over another 0.5 s, then EndBlackHoleTween runs; about 1.5 s in
	/// total after the start.
	/// </summary>
	private void BlackHoleTweenRotateEnd()
	{
		iTween.RotateTo(blackHoleObject.gameObject,iTween.Hash
		(
			"z",							0,
			"islocal",						true,
			"time",							blackHoleScaleTime,
			"easetype",						rotEaseType,
			"oncompletetarget",				gameObject,
			"oncomplete",					"EndBlackHoleTween"
		));
	}
	/// <summary>
	/// The type change happens while moveObject is at its smallest, then it grows back to its
	/// recorded scale with easeOutBack.
	/// </summary>
	private void MoveObjectTweenScaleEnd()
	{
		ChangeOtherColorType();
		iTween.ScaleTo(moveObject,iTween.Hash
		(
			"x",							defaultScaleMoveObject.x,
			"y",							defaultScaleMoveObject.y,
			"z",							defaultScaleMoveObject.z,
			"islocal",						true,
			"time",							blackHoleScaleTime,
			"easetype",						sclEndEaseType
		));
	}
	/// <summary>
	/// Turns moveObject back to 0 after its spin.
	/// </summary>
	private void MoveObjectTweenRotateEnd()
	{
		iTween.RotateTo(moveObject,iTween.Hash
		(
			"z",							0,
			"islocal",						true,
			"time",							0.5f,
			"easetype",						rotEaseType
		));
	}
	
	/// <summary>
	/// 設定されていた色へ変更
	/// </summary>
	private void ChangeOtherColorType()
	{
		// Clears releaseFlag so the recolored block can be released again.
		releaseFlag					= false;
		sprite.transform.localEulerAngles	= Vector3.zero;
		
		// New color chosen from 0 to blockColorTotal − 1 before SetType, which may clamp it or
		// force onlyColor.
		blockColor					= UnityEngine.Random.Range(0,blockManager.blockColorTotal);
		// BlackHoleKeep blocks keep their type; others take the type passed to
		// StartBlackHoleTween. Both paths reset sprite and life through SetType.
		if(type == (int)BlockManager.Type.BlackHoleKeep) {
			SetType((int)BlockManager.Type.BlackHoleKeep);
		} else {
			SetType((int)blackHoleChangeType);
		}
		changeType					= 0;
	}

	/// <summary>
	/// 演出終了
	/// </summary>
	private void EndBlackHoleTween()
	{
		// The flag is cleared before SwapFinish so the block is no longer parked and swapTotal is
		// balanced.
		blackHoleAnimeFlag			= false;
		blockManager.blackHoleAnimeNum--;

		SwapFinish();
	}

	#endregion

	#region リボーンロック処理

	/// <summary>
	/// ロック蓋の状態管理
	/// </summary>
	public int RebornCount
	{
		get
		{
			return rebornCount;
		}
		set
		{
			// Ignored on cells without a reborn lock or a lid sprite.
			if(!rebornLockFlag || rebornLockSprite == null) {return;}

			// The lid can only close further on types with inRebornLockFlag; opening is always
			// allowed.
			if(value > rebornCount && !blockManager.blockAttributeList[type].inRebornLockFlag)
			{
				return;
			}

			// The count is clamped to 0–3, and the lid sprite changes only when the index fits the
			// sprite-name array.
			int	rebornCountPrev	= rebornCount;

			rebornCount			= value;
			if(rebornCount < 0) {
				rebornCount		= 0;
			} else if(rebornCount > 3) {
				rebornCount		= 3;
			}
			if(rebornCount >= 0 && rebornCount < blockManager.GetSpriteNamesRebornLock().Length)
			{
				rebornLockSprite.sprite	= SpriteAtlasHolder.Instance.GetPuzzleSprite(blockManager.GetSpriteNamesRebornLock()[rebornCount]);
			}

			// A fully closed lid (3) disables falling and swapping; the closing sound plays only
			// when stepping from 2 to 3, not when jumping there.
			if(rebornCount == 3)
			{
				fallFlagCustom			= false;
				swapPossibleCustom		= false;

				if(rebornCountPrev == rebornCount-1)
				{
					SoundManager.PlaySe("RebornLockReborn", true);
				}
			}
			else
			{
				fallFlagCustom			= true;
				swapPossibleCustom		= true;
			}
		}
	}
	
	// 初期設定
	public void InitRebornCount()
	{
		// Shows the lid sprite only on cells with a reborn lock and a sprite.
		if(!rebornLockFlag || rebornLockSprite == null)
		{
			return;
		}

		rebornLockSprite.gameObject.SetActive(true);
	}

	#endregion

	/// <summary>
	/// ルートドア専用スプライト変更
	/// </summary>
	public void SetLockDoorSprite(string spriteName)
	{
		// Shows or hides the plate sprite for a door; lockDoorFlag keeps InitPlate from hiding it.
		if(string.IsNullOrEmpty(spriteName))
		{
			plateSprite.gameObject.SetActive(false);
			lockDoorFlag	= false;
		}
		else
		{
			plateSprite.gameObject.SetActive(true);
			plateSprite.sprite	= SpriteAtlasHolder.Instance.GetPuzzleSprite(spriteName);
			lockDoorFlag	= true;
		}
	}

	/// <summary>
	/// 鍵が一番下まで行った時の判定
	/// </summary>
	private void CheckKeyBottom()
	{
		// A key counts as at the bottom when every cell below it is passable; it then raises
		// keyCreateNum and is force-released without chaining.
		if(type == (int)BlockManager.Type.Key)
		{
			bool	keyBottomFlag	= true;
			for(int j = indexY + 1; j < blockManager.blockTotalY; j++)
			{
				if(blockManager.blockAttributeList[blockManager.blocks[j,indexX].type].throughFlag)
				{
					continue;
				}
				keyBottomFlag		= false;
			}
			
			if(keyBottomFlag)
			{
				blockManager.keyCreateNum++;
				ReleaseTweenStart(false,true);
			}
		}
	}
	
	/// <summary>
	/// 弾け判定無効のブロック含めて近隣のブロックが石か判定
	/// </summary>
	/// <param name="block">Block.</param>
	private	bool CheckStone(Block block)
	{
		// Only a Stone that is not stopped counts; a stopped Stone is treated like any other cell
		// by the sweeps.
		if(block.type == (int)BlockManager.Type.Stone && !block.releasePossibleStop)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// クローバーに色を聞に行く
	/// </summary>
	/// <returns><c>true</c>, if color check was cloverd, <c>false</c> otherwise.</returns>
	/// <param name="color">Color.</param>
	public bool CloverColorCheck(int color,bool allBreak,bool allColor)
	{
		// Without a clover the check is false and the caller releases the cell normally.
		if(clover == null)
		{
			return false;
		}
		return clover.ColorCheck(color,allBreak,allColor);
	}
	
	/// <summary>
	/// クローバーに同色破棄
	/// </summary>
	public bool CloverColorBreak()
	{
		// Returns whether a clover existed to break.
		if(clover == null)
		{
			return false;
		}
		clover.ColorBreak();
		return true;
	}
	private bool CheckCloverAndBreak(Block block,Block SwapBlock,bool allBreak,bool allColor)
	{
		// Uses the partner's color, or 0 when there is none; cells that opt out of color checks
		// are never broken, and true tells the caller to skip its own release.
		int		swapBlockColor	= SwapBlock != null ? SwapBlock.blockColor : 0;
		if(!block.sameCheckFlagStop
			&& block.CloverColorCheck(swapBlockColor,allBreak,allColor))
		{
			block.CloverColorBreak();
			return true;
		}
		return false;
	}

	#endregion
}
