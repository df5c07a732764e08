using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The puzzle board: the Block[,] grid indexed [y,x], touch and swap input, falling and refilling,
/// judging and releasing lines, the special blocks and the stage's goal counts. The stage manager
/// hears of moves, damage, settling and dead ends by message (RestTouchDecrement, RestTouchDamage,
/// CheckClear, CheckGameOver, Stalemate).
/// </summary>
public class BlockManager : MonoBehaviour
{
	/// <summary>
	/// Block kinds: each value is the index of its Block.Attribute in blockAttributeList.
	/// </summary>
	public enum Type
	{
		Normal				= 0,
		SameColorRelease	= 2,
		SameColorRelease2	= 3,
		Bomb				= 4,
		NineBomb			= 5,
		LineXRelease		= 6,
		LineYRelease		= 7,
		LineXRelease2		= 8,
		LineYRelease2		= 9,
		CrossRelease		= 10,
		CrossRelease2		= 11,
		Hinder				= 14,
		Empty				= 16,
		BlackHoleKeep		= 17,
		TimeBomb			= 18,
		Enemy				= 19,
		ClearBlock			= 20,
		Flower				= 42,
		Flower2				= 43,
		Flower3				= 44,
		Door				= 47,
		Key					= 48,
		Stone				= 49,
		ColorHammer			= 53,
	}

	/// <summary>
	/// Boosters picked in the ready window, placed on the board when the stage starts.
	/// </summary>
	public static List<Type> startCreateBlocks = new List<Type>();

	#region 盤面

	[HideInInspector] public Block[,]	blocks;
	[HideInInspector] public int		blockTotalX;
	[HideInInspector] public int		blockTotalY;

	/// <summary>Attributes indexed by block type.</summary>
	public List<Block.Attribute>		blockAttributeList	= new List<Block.Attribute>();
	/// <summary>Template of every cell: default sorting orders and rotation.</summary>
	public Block						blockBase;
	[HideInInspector] public int		blockColorTotal		= 5;

	/// <summary>Colour sprites, one per colour goal.</summary>
	public List<string>					spriteNames			= new List<string>() { "block_1_1", "block_2_1", "block_3_1", "block_4_1", "block_5_1" };
	public string						spriteNamesSeedNo			= "block_42_";
	public string						spriteNamesColorSeedNo		= "block_43_";
	public string						onSpriteNameCrossRelease	= "block_11_on";
	public string[]						LoopPanelSprite		= new string[] { "loop_panel_1", "loop_panel_2", "loop_panel_3", "loop_panel_4" };
	public string[]						plateSpriteNames	= new string[] { "plate_1", "plate_2", "plate_3" };
	public string[]						rebornLockSpriteNames	= new string[] { "reborn_lock_0", "reborn_lock_1", "reborn_lock_2", "reborn_lock_3" };
	public string						timeBombSpriteName	= "time_bomb_";

	public Material[]					particleMaterials	= new Material[5];
	public Material						plateExplosionMaterial;
	public Material						slowBlockExplosionMaterial;

	public BreathMoveColor				lineMoveColor;
	public Camera						eyeCamera;
	public SpriteRenderer				hintMark;
	/// <summary>Where effects that hit the move counter fly to.</summary>
	public GameObject					restTouch;

	#endregion

	#region エフェクト

	public DamageEffect					damageEffect;
	public LineReleaseEffect			lineXReleaseEffect;
	public LineReleaseEffect			lineYReleaseEffect;
	public NineReleaseEffect			nineReleaseEffect;
	public RainbowBlockEffect			rainbowBlockEffect;
	public TimeBombBlockEffect			timeBombBlockEffect;
	public ReleaseEffect				releaseEffect;
	public TypeChangeEffect				typeChangeEffect;
	/// <summary>Template of the doors placed from the stage's data.</summary>
	public LockDoor						lockDoorBase;
	/// <summary>Template of the black holes placed from the stage's data.</summary>
	public BlackHole					blackHoleBase;
	/// <summary>What a cell shut by a door shows.</summary>
	public string						lockDoorSpriteName	= "lock_door";

	#endregion

	#region カウンタ・フラグ

	[HideInInspector] public int		fallTotal;
	[HideInInspector] public int		swapTotal;
	[HideInInspector] public int		releaseTotal;
	[HideInInspector] public int		releaseFinish;
	[HideInInspector] public int		resetBlockCount;
	[HideInInspector] public int		keyCreateNum;
	[HideInInspector] public int		blackHoleAnimeNum;
	[HideInInspector] public int		comboCount;
	[HideInInspector] public int		releaseScore;

	[HideInInspector] public int		plateTotal;
	[HideInInspector] public int		loopPlateTotal;
	[HideInInspector] public bool		loopPlateExist;
	[HideInInspector] public int		enemyTotal;
	[HideInInspector] public int		ribbonTotal;
	[HideInInspector] public int		flowerCurrent;
	[HideInInspector] public int		flowerNeed;
	[HideInInspector] public int		cloverCurrent;
	[HideInInspector] public int		cloverNeed;
	[HideInInspector] public int		clearBlockATotal;
	[HideInInspector] public int		clearBlockBTotal;
	[HideInInspector] public int		clearBlockCTotal;
	[HideInInspector] public int		clearBlockAExist;
	[HideInInspector] public int		clearBlockBExist;
	[HideInInspector] public int		clearBlockCExist;
	[HideInInspector] public int		clearBlockExist;
	/// <summary>Blocks released per colour, for the colour goals.</summary>
	[HideInInspector] public List<int>	colorReleaseCounts	= new List<int>();

	/// <summary>Something landed or swapped: judge the board once it is still.</summary>
	[HideInInspector] public bool		judgeFlag;
	[HideInInspector] public bool		releaseFlag;
	/// <summary>Input and judging are held (menu, items, result).</summary>
	[HideInInspector] public bool		stopFlag;
	/// <summary>No more swaps (moves used up, result).</summary>
	[HideInInspector] public bool		swapEndFlag;
	[HideInInspector] public bool		stalemateFlag;
	[HideInInspector] public bool		plateChangeFlag;
	/// <summary>The last hint search found no swap that makes a line.</summary>
	[HideInInspector] public bool		cantSameCheckFlag;

	[HideInInspector] public Block		catchBlockPrev;
	[HideInInspector] public Block		swapBlockPrev;
	[HideInInspector] public Block		hintBlockA;
	[HideInInspector] public Block		hintBlockB;
	/// <summary>Seconds of stillness before the hint shows.</summary>
	public float						hintTime			= 5.0f;

	/// <summary>Run once per release step (the score).</summary>
	[HideInInspector] public List<System.Action>	blockReleaseFuncs			= new List<System.Action>();
	public List<CallMethod>				judgeTimingCallMethodList	= new List<CallMethod>();
	public List<CallMethod>				comboFinishCallMethodList	= new List<CallMethod>();
	public List<CallMethod>				swapSuccessCallMethodList	= new List<CallMethod>();

	#endregion

	#region 内部

	/// <summary>Score of one released block.</summary>
	private const int					ReleaseScoreBase	= 10;
	/// <summary>Moves a time bomb counts down from.</summary>
	private const int					TimeBombCount		= 5;
	/// <summary>Moves an enemy counts down from, again after each hit on the move counter.</summary>
	private const int					EnemyCount			= 3;
	/// <summary>Moves a time bomb (or an enemy) at zero takes from the move counter.</summary>
	private const int					RestTouchDamage		= 5;
	/// <summary>Seconds a released block stays before its cell empties.</summary>
	private const float					ReleaseTime			= 0.3f;
	/// <summary>The board is this many cells of the camera's height tall at most.</summary>
	private const float					ScreenCells			= 16.0f;

	private float						cellSize			= 1.0f;
	private float						releaseTimer;
	private float						hintTimer;
	private bool						changeFlag;
	/// <summary>The black holes on the board and the cells they sit on.</summary>
	private List<BlackHole>				blackHoles			= new List<BlackHole>();
	private List<Vector2>				blackHoleCells		= new List<Vector2>();
	/// <summary>A move was made: the time bombs count down once the board is still.</summary>
	private bool						moveFlag;
	private bool						resultFlag;
	private bool						initialized;
	private GameManager					gameManager;

	private Block						catchBlock;
	private Vector3						catchPosition;

	#endregion

	#region 初期化

	/// <summary>
	/// Builds the board from the stage's data: its size, colours, block map, plates and goals,
	/// then places the boosters picked in the ready window.
	/// </summary>
	public void Init()
	{
		gameManager			= FindObjectOfType<GameManager>();
		if(blockAttributeList.Count == 0)
		{
			blockAttributeList	= DefaultAttributes();
		}
		blockBase.gameObject.SetActive(false);

		int stage			= WorldManager.GetStageNumber() - 1;
		blockColorTotal		= ReadInt(stage, StageData.DataOffset.BlockColorTotal, 5);
		blockTotalX			= ReadInt(stage, StageData.DataOffset.BlockTotalX, 8);
		blockTotalY			= ReadInt(stage, StageData.DataOffset.BlockTotalY, 8);
		string[] blockMap	= ReadRows(stage, StageData.DataOffset.BlockMap);
		string[] plateMap	= ReadRows(stage, StageData.DataOffset.PlateMap);
		string[] goals		= WorldManager.GetStageData(stage, StageData.DataOffset.Goals).Split(',');
		enemyTotal			= GoalAt(goals, 0);
		flowerNeed			= GoalAt(goals, 1);
		cloverNeed			= GoalAt(goals, 2);
		ribbonTotal			= GoalAt(goals, 3);

		colorReleaseCounts.Clear();
		for(int i = 0; i < spriteNames.Count; i++)
		{
			colorReleaseCounts.Add(0);
		}

		if(eyeCamera != null)
		{
			cellSize		= eyeCamera.orthographicSize * 2.0f / ScreenCells;
		}

		if(blockBase.clover != null && blockBase.clover.leafList.Count == 0)
		{
			DefaultLeaves(blockBase.clover);
		}

		blocks				= new Block[blockTotalY, blockTotalX];
		string[,] extras	= new string[blockTotalY, blockTotalX];
		plateChangeFlag		= true;
		for(int y = 0; y < blockTotalY; y++)
		{
			string[] cells	= y < blockMap.Length ? blockMap[y].Split(',') : new string[0];
			string plates	= y < plateMap.Length ? plateMap[y] : string.Empty;
			for(int x = 0; x < blockTotalX; x++)
			{
				Block block				= Instantiate(blockBase);
				block.name				= "Block" + y + "_" + x;
				block.transform.parent	= transform;
				block.transform.localScale	= blockBase.transform.localScale;
				block.blockManager		= this;
				blocks[y,x]				= block;
				SetIndex(block, x, y);

				int type	= 0;
				int color	= -1;
				if(x < cells.Length && !string.IsNullOrEmpty(cells[x]))
				{
					string[] cell	= cells[x].Split('-');
					type			= int.Parse(cell[0]);
					if(cell.Length > 1 && cell[1].Length > 0)
					{
						color		= int.Parse(cell[1]) - 1;
					}
					if(cell.Length > 2)
					{
						extras[y,x]	= cell[2];
					}
				}
				if(block.clover != null && (extras[y,x] == null || extras[y,x][0] != 'c'))
				{
					block.clover.gameObject.SetActive(false);
					block.clover	= null;
				}
				block.blockColor	= color;
				block.type			= type;

				int plate	= x < plates.Length ? plates[x] - '0' : 0;
				if(plate > 0)
				{
					block.SetPlateLife(plate);
					block.plateSprite.gameObject.SetActive(true);
					plateTotal++;
				}
			}
		}

		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				Block block = blocks[y,x];
				if(block.blockColor < 0)
				{
					block.blockColor = RandomColor(x, y);
				}
				block.gameObject.SetActive(true);
				block.SetType(block.type);
				if(blockAttributeList[block.type].enemyFlag)
				{
					enemyTotal++;
				}
				// Clear blocks of the colours 1 to 3 are the goals A to C.
				if(blockAttributeList[block.type].clearBlockFlag)
				{
					clearBlockExist++;
					clearBlockATotal	+= block.blockColor == 0 ? 1 : 0;
					clearBlockBTotal	+= block.blockColor == 1 ? 1 : 0;
					clearBlockCTotal	+= block.blockColor == 2 ? 1 : 0;
				}
				if(extras[y,x] != null)
				{
					PlaceExtra(block, extras[y,x][0], int.Parse(extras[y,x].Substring(1)));
				}
			}
		}
		PlaceDoors(stage);

		PlaceStartBlocks();
		stopFlag		= false;
		swapEndFlag		= false;
		judgeFlag		= true;
		initialized		= true;
		InitHint();
	}

	/// <summary>
	/// The boosters of the ready window become special blocks at random places; each uses one from
	/// the stock.
	/// </summary>
	private void PlaceStartBlocks()
	{
		List<Block> list = GetColorBlock();
		for(int i = 0; i < startCreateBlocks.Count && list.Count > 0; i++)
		{
			Block block		= list[UnityEngine.Random.Range(0, list.Count)];
			list.Remove(block);
			block.SetType((int)startCreateBlocks[i]);

			switch(startCreateBlocks[i])
			{
			case Type.Bomb:
				SaveData.Instance.puzzleBomb--;
				break;
			case Type.CrossRelease:
				SaveData.Instance.puzzleCross--;
				break;
			case Type.SameColorRelease:
				SaveData.Instance.puzzleRainbow--;
				break;
			}
		}
		if(startCreateBlocks.Count > 0)
		{
			startCreateBlocks.Clear();
			SaveData.Instance.SaveAllData();
		}
	}

	/// <summary>
	/// What a map cell's third part lays on its block: "c" and the leaves left, a clover (a clover goal);
	/// "l" and the angle (0 to 3), a lock that lets the block swap only across its bar; "h" and a
	/// type, a black hole on the cell that turns the block it holds into that type after each move.
	/// </summary>
	private void PlaceExtra(Block block, char kind, int value)
	{
		switch(kind)
		{
		case 'c':
			block.clover.gameObject.SetActive(true);
			block.clover.InitClover(value, blockColorTotal, block.sprite, this, block);
			cloverNeed++;
			break;
		case 'l':
			block.lock2Flag			= true;
			block.lock2AngleType	= value;
			break;
		case 'h':
			BlackHole hole				= Instantiate(blackHoleBase);
			hole.transform.parent		= transform;
			hole.transform.localPosition	= block.transform.localPosition;
			hole.changeType				= (Type)value;
			hole.gameObject.SetActive(true);
			blackHoles.Add(hole);
			blackHoleCells.Add(new Vector2(block.indexX, block.indexY));
			break;
		}
	}

	/// <summary>
	/// The stage's doors: "lockType,fieldType,x,y,needScore" each, split by '/'. The door's field
	/// (LockDoor.fieldList) from (x,y) shuts its cells; door blocks inside it are what a key opens
	/// (lock type Key), or the score reaching needScore opens it (Score).
	/// </summary>
	private void PlaceDoors(int stage)
	{
		foreach(string row in ReadRows(stage, StageData.DataOffset.Doors))
		{
			string[] values		= row.Split(',');
			LockDoor door		= Instantiate(lockDoorBase);
			door.transform.parent	= transform;
			door.lockType		= (LockDoor.LockType)int.Parse(values[0]);
			door.fieldType		= (LockDoor.FieldType)int.Parse(values[1]);
			door.x				= int.Parse(values[2]);
			door.y				= int.Parse(values[3]);
			door.needScore		= values.Length > 4 ? int.Parse(values[4]) : 0;
			door.startBlock		= GetBlock(door.x, door.y);

			int[,] field = LockDoor.fieldList[(int)door.fieldType];
			for(int y = 0; y < field.GetLength(0); y++)
			{
				for(int x = 0; x < field.GetLength(1); x++)
				{
					Block block = GetBlock(door.x + x, door.y + y);
					if(field[y,x] == 0 || block == null)
					{
						continue;
					}
					if(block.type == (int)Type.Door)
					{
						door.doorBlockList.Add(block);
						continue;
					}
					block.SetLockDoorSprite(lockDoorSpriteName);
					block.releasePossibleStop	= true;
					block.sameCheckFlagStop		= true;
					door.effectBlockList.Add(block);
				}
			}
			door.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The clover's four leaves when the scene gives none.
	/// </summary>
	private static void DefaultLeaves(Clover clover)
	{
		for(int i = 0; i < (int)Clover.LeafPosition.Max; i++)
		{
			GameObject leaf		= new GameObject("Leaf" + i);
			leaf.transform.SetParent(clover.transform, false);
			Clover.Leaf data	= new Clover.Leaf();
			data.sprite			= leaf.AddComponent<SpriteRenderer>();
			clover.leafList.Add(data);
		}
	}

	private int ReadInt(int stage, StageData.DataOffset offset, int defaultValue)
	{
		int value;
		return int.TryParse(WorldManager.GetStageData(stage, offset), out value) && value > 0 ? value : defaultValue;
	}

	private string[] ReadRows(int stage, StageData.DataOffset offset)
	{
		string data = WorldManager.GetStageData(stage, offset);
		return string.IsNullOrEmpty(data) ? new string[0] : data.Split('/');
	}

	private static int GoalAt(string[] goals, int index)
	{
		int value;
		return index < goals.Length && int.TryParse(goals[index], out value) ? value : 0;
	}

	/// <summary>
	/// A colour that makes no line of three with the coloured cells around it.
	/// </summary>
	private int RandomColor(int x, int y)
	{
		int color = 0;
		for(int tries = 0; tries < 20; tries++)
		{
			color = UnityEngine.Random.Range(0, blockColorTotal);
			if(ColorRun(x, y, 1, 0, color) + ColorRun(x, y, -1, 0, color) < 2 && ColorRun(x, y, 0, 1, color) + ColorRun(x, y, 0, -1, color) < 2)
			{
				break;
			}
		}
		return color;
	}

	/// <summary>
	/// Cells of the colour next to (x,y) going (dx,dy).
	/// </summary>
	private int ColorRun(int x, int y, int dx, int dy, int color)
	{
		int count = 0;
		for(Block block = GetBlock(x + dx, y + dy); block != null && block.blockColor == color; block = GetBlock(x + dx * (count + 1), y + dy * (count + 1)))
		{
			count++;
		}
		return count;
	}

	private void SetIndex(Block block, int x, int y)
	{
		block.indexX				= x;
		block.indexY				= y;
		block.transform.localPosition	= CellPosition(x, y);
	}

	private Vector3 CellPosition(int x, int y)
	{
		return new Vector3((x - (blockTotalX - 1) * 0.5f) * cellSize, ((blockTotalY - 1) * 0.5f - y) * cellSize, 0.0f);
	}

	/// <summary>
	/// The attributes the board uses when the scene gives none: five colours, the specials made by
	/// lines of four and five and by crossing lines, the swap combinations, and the blockers.
	/// </summary>
	private List<Block.Attribute> DefaultAttributes()
	{
		List<Block.Attribute> list	= new List<Block.Attribute>();
		List<int> colorTypes		= new List<int>() { (int)Type.Normal, (int)Type.Bomb, (int)Type.NineBomb, (int)Type.LineXRelease, (int)Type.LineYRelease, (int)Type.LineXRelease2, (int)Type.LineYRelease2, (int)Type.CrossRelease, (int)Type.CrossRelease2, (int)Type.BlackHoleKeep };
		for(int type = 0; type <= (int)Type.ColorHammer; type++)
		{
			Block.Attribute attribute	= new Block.Attribute();
			for(int color = 1; color <= 5; color++)
			{
				attribute.spriteNames.Add("block_" + color + "_" + (type + 1));
			}
			switch((Type)type)
			{
			case Type.SameColorRelease:
			case Type.SameColorRelease2:
				attribute.spriteNames						= new List<string>() { "block_rainbow" };
				attribute.sameCheckFlag						= false;
				attribute.specialCreateSameX				= 5;
				attribute.specialCreateSameY				= 5;
				attribute.swapReleaseTypeSameColorList		= new List<int>() { (int)Type.Normal, (int)Type.BlackHoleKeep };
				attribute.swapReleaseTypeSameColorLineReleaseList	= new List<int>() { (int)Type.LineXRelease, (int)Type.LineYRelease };
				attribute.swapReleaseTypeDoubleSameColorReleaseList	= new List<int>() { (int)Type.Bomb };
				attribute.swapReleaseTypeAllReleaseList		= new List<int>() { (int)Type.SameColorRelease, (int)Type.SameColorRelease2 };
				break;
			case Type.Bomb:
			case Type.NineBomb:
				attribute.nineReleaseFlag					= true;
				attribute.specialCreateCross				= type == (int)Type.Bomb;
				attribute.swapReleaseTypeNineBombList		= new List<int>() { (int)Type.Bomb, (int)Type.NineBomb };
				attribute.swapReleaseTypeNineCrossReleaseList	= new List<int>() { (int)Type.LineXRelease, (int)Type.LineYRelease, (int)Type.LineXRelease2, (int)Type.LineYRelease2 };
				break;
			case Type.LineXRelease:
			case Type.LineXRelease2:
				attribute.lineXReleaseFlag					= true;
				attribute.specialCreateSameY				= type == (int)Type.LineXRelease ? 4 : 100;
				attribute.swapReleaseTypeCrossReleaseList	= new List<int>() { (int)Type.LineXRelease, (int)Type.LineYRelease, (int)Type.LineXRelease2, (int)Type.LineYRelease2 };
				break;
			case Type.LineYRelease:
			case Type.LineYRelease2:
				attribute.lineYReleaseFlag					= true;
				attribute.specialCreateSameX				= type == (int)Type.LineYRelease ? 4 : 100;
				attribute.swapReleaseTypeCrossReleaseList	= new List<int>() { (int)Type.LineXRelease, (int)Type.LineYRelease, (int)Type.LineXRelease2, (int)Type.LineYRelease2 };
				break;
			case Type.CrossRelease:
			case Type.CrossRelease2:
				attribute.lineXReleaseFlag					= true;
				attribute.lineYReleaseFlag					= true;
				break;
			case Type.Hinder:
			case Type.Door:
			case Type.Key:
				attribute.sameCheckFlag						= false;
				break;
			case Type.Empty:
				attribute.spriteNames						= new List<string>();
				attribute.emptyFlag							= true;
				attribute.sameCheckFlag						= false;
				attribute.swapPossible						= false;
				attribute.releasePossible					= false;
				attribute.backgroundUse						= false;
				break;
			case Type.Flower:
			case Type.Flower2:
			case Type.Flower3:
				attribute.sameCheckFlag						= false;
				attribute.swapPossible						= false;
				break;
			case Type.TimeBomb:
				attribute.onSpriteName						= timeBombSpriteName;
				attribute.timeBombCount						= TimeBombCount;
				attribute.restTouchTimeBombFlag				= true;
				break;
			case Type.Enemy:
				attribute.enemyFlag							= true;
				attribute.sameCheckFlag						= false;
				attribute.swapPossible						= false;
				attribute.sideReleaseFlag					= true;
				attribute.lifePoint							= 2;
				attribute.onSpriteName						= timeBombSpriteName;
				attribute.timeBombCount						= EnemyCount;
				attribute.restTouchEnemyFlag				= true;
				break;
			case Type.ClearBlock:
				attribute.clearBlockFlag					= true;
				attribute.sameCheckFlag						= false;
				attribute.releasePossible					= false;
				break;
			case Type.Stone:
				attribute.sameCheckFlag						= false;
				attribute.swapPossible						= false;
				attribute.fallFlag							= false;
				break;
			case Type.ColorHammer:
				attribute.sameCheckFlag						= false;
				attribute.ColorHammerFlag					= true;
				break;
			}
			if(type == (int)Type.Normal || type == (int)Type.BlackHoleKeep)
			{
				attribute.inBlackHoleFlag					= true;
			}
			if(colorTypes.Contains(type))
			{
				attribute.swapReleaseTypeSameColorList.Remove(type);
			}
			list.Add(attribute);
		}
		return list;
	}

	#endregion

	#region 更新

	private void Update()
	{
		if(!initialized)
		{
			return;
		}

		UpdateTouch();
		UpdateRelease();
		UpdateJudge();
		UpdateHint();
	}

	/// <summary>
	/// A press catches the block under it; moving half a cell away swaps it with the neighbour on
	/// that side.
	/// </summary>
	private void UpdateTouch()
	{
		if(stopFlag || swapEndFlag || resultFlag)
		{
			catchBlock = null;
			return;
		}

		if(Input.GetMouseButtonDown(0))
		{
			catchBlock		= BlockAt(Input.mousePosition);
			catchPosition	= ScreenToBoard(Input.mousePosition);
			if(catchBlock != null && (!catchBlock.catchForgive || !CheckFree(false)))
			{
				catchBlock	= null;
			}
		}

		if(catchBlock == null)
		{
			return;
		}

		if(!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
		{
			catchBlock = null;
			return;
		}

		Vector3 move = ScreenToBoard(Input.mousePosition) - catchPosition;
		if(Mathf.Max(Mathf.Abs(move.x), Mathf.Abs(move.y)) < cellSize * 0.5f)
		{
			if(Input.GetMouseButtonUp(0))
			{
				catchBlock = null;
			}
			return;
		}

		int x = catchBlock.indexX;
		int y = catchBlock.indexY;
		if(Mathf.Abs(move.x) > Mathf.Abs(move.y))
		{
			x += move.x > 0 ? 1 : -1;
		}
		else
		{
			y += move.y > 0 ? -1 : 1;
		}
		Block partner	= GetBlock(x, y);
		Block catched	= catchBlock;
		catchBlock		= null;
		if(partner != null)
		{
			Swap(catched, partner);
		}
	}

	private Vector3 ScreenToBoard(Vector3 screen)
	{
		return transform.InverseTransformPoint(eyeCamera.ScreenToWorldPoint(screen));
	}

	private Block BlockAt(Vector3 screen)
	{
		Vector3 local	= ScreenToBoard(screen);
		int x			= Mathf.RoundToInt(local.x / cellSize + (blockTotalX - 1) * 0.5f);
		int y			= Mathf.RoundToInt((blockTotalY - 1) * 0.5f - local.y / cellSize);
		return GetBlock(x, y);
	}

	private Block GetBlock(int x, int y)
	{
		if(x < 0 || x >= blockTotalX || y < 0 || y >= blockTotalY)
		{
			return null;
		}
		return blocks[y,x];
	}

	/// <summary>
	/// Swaps two neighbours: a swap that makes a line or combines specials moves them and costs a
	/// move; any other bounces back.
	/// </summary>
	public bool Swap(Block a, Block b)
	{
		if(!CanCatch(a) || !CanCatch(b) || !Block.Lock2SwapSuccessCheck(a, b))
		{
			return false;
		}

		bool success = blockAttributeList[a.type].swapSuccess && blockAttributeList[b.type].swapSuccess && SwapMakesRelease(a, b);
		if(!success)
		{
			a.SwapStart(b, false);
			b.SwapStart(a, false);
			return false;
		}

		catchBlockPrev	= a;
		swapBlockPrev	= b;
		comboCount		= 0;
		ExchangeCells(a, b);
		a.SwapStart(b, true);
		b.SwapStart(a, true);
		InitHint();

		moveFlag		= true;
		SendToGame("RestTouchDecrement");
		for(int i = 0; i < swapSuccessCallMethodList.Count; i++)
		{
			swapSuccessCallMethodList[i].Send();
		}
		return true;
	}

	private bool CanCatch(Block block)
	{
		return block.catchForgive && CanSwap(block);
	}

	/// <summary>
	/// The block may move now, whether or not a tutorial lets it be caught.
	/// </summary>
	private bool CanSwap(Block block)
	{
		return block.swapPossibleCustom
			&& blockAttributeList[block.type].swapPossible
			&& block.status == Block.Status.Wait
			&& !block.releaseFlag;
	}

	private void ExchangeCells(Block a, Block b)
	{
		int ax = a.indexX, ay = a.indexY;
		blocks[ay,ax]				= b;
		blocks[b.indexY,b.indexX]	= a;
		SetIndex(a, b.indexX, b.indexY);
		SetIndex(b, ax, ay);
	}

	/// <summary>
	/// True when swapping the two makes a line at either cell, or the pair combines (a special
	/// released by any swap, or one listed for the partner's type).
	/// </summary>
	private bool SwapMakesRelease(Block a, Block b)
	{
		if(SwapCombines(a, b) || SwapCombines(b, a))
		{
			return true;
		}
		ExchangeCells(a, b);
		bool line = LineLength(a, true) >= 3 || LineLength(a, false) >= 3 || LineLength(b, true) >= 3 || LineLength(b, false) >= 3;
		ExchangeCells(a, b);
		return line;
	}

	private bool SwapCombines(Block block, Block partner)
	{
		Block.Attribute attribute = blockAttributeList[block.type];
		return attribute.swapReleaseFlag
			|| attribute.swapPossibleAllFlag
			|| attribute.swapReleaseTypeSameColorList.Contains(partner.type)
			|| attribute.swapReleaseTypeSameColorLineReleaseList.Contains(partner.type)
			|| attribute.swapReleaseTypeDoubleSameColorReleaseList.Contains(partner.type)
			|| attribute.swapReleaseTypeCrossReleaseList.Contains(partner.type)
			|| attribute.swapReleaseTypeNineCrossReleaseList.Contains(partner.type)
			|| attribute.swapReleaseTypeNineBombList.Contains(partner.type)
			|| attribute.swapReleaseTypeAllReleaseList.Contains(partner.type)
			|| (block.type == (int)Type.Door && partner.type == (int)Type.Key);
	}

	private bool Matchable(Block block)
	{
		return block != null
			&& blockAttributeList[block.type].sameCheckFlag
			&& !block.sameCheckFlagStop
			&& !block.releaseFlag
			&& block.clover == null;
	}

	/// <summary>
	/// Length of the same-coloured run through the block along a row (x) or a column.
	/// </summary>
	private int LineLength(Block block, bool alongX)
	{
		if(!Matchable(block))
		{
			return 0;
		}
		int length = 1;
		for(int d = -1; d <= 1; d += 2)
		{
			int x = block.indexX, y = block.indexY;
			while(true)
			{
				x += alongX ? d : 0;
				y += alongX ? 0 : d;
				Block next = GetBlock(x, y);
				if(!Matchable(next) || next.blockColor != block.blockColor)
				{
					break;
				}
				length++;
			}
		}
		return length;
	}

	#endregion

	#region 判定

	/// <summary>
	/// Once the board is still after a swap or a landing: release every line of three or more,
	/// making a special block from lines of four, five and crossing lines; with no line the combo
	/// ends and the stage manager checks for a clear, a game over or a dead end.
	/// </summary>
	private void UpdateJudge()
	{
		if(!judgeFlag || !CheckFree(false) || resetBlockCount > 0)
		{
			return;
		}
		judgeFlag = false;

		// The tutorials hear the judges of a move, not the board's first one at the start.
		for(int i = 0; (moveFlag || comboCount > 0) && i < judgeTimingCallMethodList.Count; i++)
		{
			judgeTimingCallMethodList[i].Send();
		}

		if(JudgeLines())
		{
			return;
		}
		// The move's own effects before its combo ends.
		if(moveFlag)
		{
			moveFlag = false;
			if(CountDownTimeBombs() | WarpBlackHoles())
			{
				return;
			}
		}

		if(comboCount > 0)
		{
			for(int i = 0; i < comboFinishCallMethodList.Count; i++)
			{
				comboFinishCallMethodList[i].Send();
			}
		}
		comboCount	= 0;
		changeFlag	= false;

		if(resultFlag)
		{
			return;
		}
		SendToGame("CheckClear");
		SendToGame("CheckGameOver");
		if(!resultFlag && !swapEndFlag)
		{
			InitHint();
			if(!SearchHint() && !cantSameCheckFlag)
			{
				cantSameCheckFlag	= true;
				stalemateFlag		= true;
				stopFlag			= true;
				swapEndFlag			= true;
				resultFlag			= true;
				SendToGame("Stalemate");
			}
		}
	}

	/// <summary>
	/// After a move every time bomb's count (and its countdown sprite) goes down by one; one at zero
	/// hits the move counter and is spent, an enemy that counts down hits it and starts over. True
	/// when a spent bomb is releasing.
	/// </summary>
	private bool CountDownTimeBombs()
	{
		bool release = false;
		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				Block block					= blocks[y,x];
				Block.Attribute attribute	= blockAttributeList[block.type];
				if(attribute.timeBombCount <= 0 || block.timeBombCount <= 0 || block.releaseFlag)
				{
					continue;
				}
				block.timeBombCount--;
				block.SetType(block.type, true, false);
				if(block.timeBombCount > 0)
				{
					continue;
				}
				if(attribute.restTouchTimeBombFlag || attribute.restTouchEnemyFlag)
				{
					timeBombBlockEffect.CreateRestTouch(block);
					SendToGame("RestTouchDamage", RestTouchDamage.ToString());
				}
				if(attribute.enemyFlag)
				{
					block.timeBombCount	= attribute.timeBombCount;
					block.SetType(block.type, true, false);
					continue;
				}
				block.ReleaseTweenStart(false, true);
				release = true;
			}
		}
		return release;
	}

	/// <summary>
	/// After a move each black hole takes in the block on its cell (a type that goes in a black
	/// hole) and gives it back as the hole's type, or recoloured if it keeps its type. True when one
	/// is warping.
	/// </summary>
	private bool WarpBlackHoles()
	{
		bool warp = false;
		for(int i = 0; i < blackHoles.Count; i++)
		{
			Block block = blocks[(int)blackHoleCells[i].y,(int)blackHoleCells[i].x];
			if(blockAttributeList[block.type].inBlackHoleFlag && !block.releaseFlag)
			{
				block.StartBlackHoleTween(blackHoles[i].gameObject, blackHoles[i].changeType);
				warp = true;
			}
		}
		return warp;
	}

	private bool JudgeLines()
	{
		List<List<Block>> groups = new List<List<Block>>();
		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				Block block = blocks[y,x];
				if(block.status != Block.Status.Wait)
				{
					continue;
				}
				bool startX = GetBlock(x - 1, y) == null || !SameColor(GetBlock(x - 1, y), block);
				bool startY = GetBlock(x, y - 1) == null || !SameColor(GetBlock(x, y - 1), block);
				if(startX && LineLength(block, true) >= 3)
				{
					groups.Add(Run(block, true));
				}
				if(startY && LineLength(block, false) >= 3)
				{
					groups.Add(Run(block, false));
				}
			}
		}
		if(groups.Count == 0)
		{
			return false;
		}

		List<Block> released = new List<Block>();
		for(int i = 0; i < groups.Count; i++)
		{
			List<Block> group	= groups[i];
			bool alongX			= group[0].indexY == group[group.Count - 1].indexY;
			Block cross			= null;
			for(int j = 0; j < groups.Count && cross == null; j++)
			{
				if(j != i)
				{
					cross = group.Find(b => groups[j].Contains(b));
				}
			}

			int special = SpecialType(group.Count, alongX, cross != null);
			if(special > 0 && (cross == null || released.Contains(cross) == false))
			{
				Block at = cross ?? group.Find(b => b == catchBlockPrev || b == swapBlockPrev) ?? group[group.Count / 2];
				at.TypeChangeTweenStart(special);
				released.Add(at);
			}
			for(int j = 0; j < group.Count; j++)
			{
				if(!released.Contains(group[j]))
				{
					group[j].ReleaseTweenStart();
					released.Add(group[j]);
				}
			}
		}

		// Blocks that a line next to them hits (enemies): once a step each.
		List<Block> sides = new List<Block>();
		for(int i = 0; i < released.Count; i++)
		{
			Block[] near = { GetBlock(released[i].indexX + 1, released[i].indexY), GetBlock(released[i].indexX - 1, released[i].indexY), GetBlock(released[i].indexX, released[i].indexY + 1), GetBlock(released[i].indexX, released[i].indexY - 1) };
			for(int j = 0; j < near.Length; j++)
			{
				if(near[j] != null && blockAttributeList[near[j].type].sideReleaseFlag && !near[j].sideReleaseFlagStop && !sides.Contains(near[j]) && !released.Contains(near[j]))
				{
					sides.Add(near[j]);
					near[j].ReleaseTweenStart();
				}
			}
		}
		return true;
	}

	private bool SameColor(Block a, Block b)
	{
		return Matchable(a) && Matchable(b) && a.blockColor == b.blockColor;
	}

	private List<Block> Run(Block start, bool alongX)
	{
		List<Block> run = new List<Block>();
		int x = start.indexX, y = start.indexY;
		for(Block block = start; block != null && SameColor(block, start); block = GetBlock(x, y))
		{
			run.Add(block);
			x += alongX ? 1 : 0;
			y += alongX ? 0 : 1;
		}
		return run;
	}

	/// <summary>
	/// The type whose attribute is made by this line: a run of its specialCreateSameX along a row
	/// (Y along a column), or a cross of two lines; 0 for none.
	/// </summary>
	private int SpecialType(int length, bool alongX, bool cross)
	{
		int best = 0, bestLength = 0;
		for(int type = 1; type < blockAttributeList.Count; type++)
		{
			int need = alongX ? blockAttributeList[type].specialCreateSameX : blockAttributeList[type].specialCreateSameY;
			if(need <= length && need > bestLength)
			{
				best		= type;
				bestLength	= need;
			}
			if(cross && bestLength < 4 && blockAttributeList[type].specialCreateCross)
			{
				best		= type;
				bestLength	= 3;
			}
		}
		return best;
	}

	#endregion

	#region 弾けと補充

	/// <summary>
	/// A release step ends ReleaseTime after it starts: the score is paid for the step's combo,
	/// released blocks leave (or become their new type) and the columns fall and refill.
	/// </summary>
	private void UpdateRelease()
	{
		if(!releaseFlag)
		{
			releaseTimer = 0.0f;
			return;
		}
		releaseTimer += Time.deltaTime;
		if(releaseTimer < ReleaseTime)
		{
			return;
		}
		releaseTimer	= 0.0f;
		releaseFlag		= false;

		comboCount++;
		for(int i = 0; i < blockReleaseFuncs.Count; i++)
		{
			blockReleaseFuncs[i]();
		}
		releaseScore = 0;

		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				Block block = blocks[y,x];
				if(!block.releaseFlag)
				{
					continue;
				}
				releaseTotal--;
				block.releaseFlag	= false;
				block.nineBombFlag	= false;
				block.bombReleaseFlag	= false;
				block.specialTypeChange	= false;

				Block.Attribute attribute = blockAttributeList[block.type];
				if(block.changeType != 0)
				{
					int type			= block.changeType;
					block.changeType	= 0;
					block.SetType(type);
					if(blockAttributeList[type].emptyFlag)
					{
						BlockReleaseAndCreate(x, y);
					}
					continue;
				}
				if(attribute.releaseChangeType.Count > 0)
				{
					block.SetType(attribute.releaseChangeType[UnityEngine.Random.Range(0, attribute.releaseChangeType.Count)]);
					continue;
				}
				CountRelease(block, attribute);
				BlockReleaseAndCreate(x, y);
			}
		}
		releaseFinish = 0;
		judgeFlag = true;
	}

	private void CountRelease(Block block, Block.Attribute attribute)
	{
		if(attribute.enemyFlag)
		{
			enemyTotal--;
			EnemyExplosion.Create(block);
		}
		if(block.type == (int)Type.Flower || block.type == (int)Type.Flower2 || block.type == (int)Type.Flower3)
		{
			flowerCurrent++;
		}
		if((attribute.sameCheckFlag || attribute.ColorHammerFlag) && block.blockColor < colorReleaseCounts.Count)
		{
			colorReleaseCounts[block.blockColor]++;
		}
	}

	/// <summary>
	/// Adds the block to the step's score.
	/// </summary>
	public void AddReleaseScore(Block block)
	{
		releaseScore += ReleaseScoreBase;
	}

	/// <summary>
	/// Empties the cell: the falling blocks above it move down one cell and the emptied block comes
	/// back at the top of the column as a new block of a random colour, all falling into place.
	/// </summary>
	public void BlockReleaseAndCreate(int x, int y)
	{
		Block released	= blocks[y,x];
		int top			= y;
		while(top > 0 && FallPossible(blocks[top - 1,x]))
		{
			top--;
		}
		for(int row = y; row > top; row--)
		{
			Block fall			= blocks[row - 1,x];
			blocks[row,x]		= fall;
			SetIndex(fall, x, row);
			StartFall(fall, 1);
		}
		blocks[top,x]	= released;
		SetIndex(released, x, top);

		released.releasePossibleStop	= false;
		released.sameCheckFlagStop		= false;
		released.blockColor				= UnityEngine.Random.Range(0, blockColorTotal);
		released.TypeRandom();
		released.sprite.transform.localScale		= blockAttributeList[released.type].spriteScale;
		released.sprite.transform.localEulerAngles	= blockBase.sprite.transform.localEulerAngles;
		StartFall(released, y - top + 1);
	}

	private bool FallPossible(Block block)
	{
		return blockAttributeList[block.type].fallFlag && block.fallFlagCustom;
	}

	private void StartFall(Block block, int cells)
	{
		if(block.status != Block.Status.Fall)
		{
			fallTotal++;
		}
		block.blockPosY	+= cells * cellSize;
		block.status	= Block.Status.Fall;
	}

	#endregion

	#region 問い合わせ

	/// <summary>
	/// True while nothing swaps, falls or releases; with effectWait also no warp, reset or
	/// type-change effect runs.
	/// </summary>
	public bool CheckFree(bool effectWait)
	{
		bool free = swapTotal <= 0 && fallTotal <= 0 && releaseTotal <= 0 && !releaseFlag;
		if(effectWait)
		{
			free = free && !judgeFlag && blackHoleAnimeNum <= 0 && resetBlockCount <= 0 && !TypeChangeEffect.CheckActive();
		}
		return free;
	}

	/// <summary>
	/// Blockers and empty cells show no line overlay.
	/// </summary>
	public bool CheckNotLineMoveType(Block block)
	{
		return !blockAttributeList[block.type].sameCheckFlag;
	}

	/// <summary>
	/// Plain colour blocks (type 0) on the board.
	/// </summary>
	public List<Block> GetColorBlock()
	{
		List<Block> list = new List<Block>();
		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				if(blocks[y,x].type == (int)Type.Normal && !blocks[y,x].releaseFlag)
				{
					list.Add(blocks[y,x]);
				}
			}
		}
		return list;
	}

	public List<Block> GetFlowerBlock()
	{
		List<Block> list = new List<Block>();
		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				if(blocks[y,x].colorFlower > 0)
				{
					list.Add(blocks[y,x]);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Special colour blocks that release with an effect, not yet releasing: what the cat eats at
	/// the clear.
	/// </summary>
	public List<Block> GetNotExplosionSpecialBlock()
	{
		List<Block> list = new List<Block>();
		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				Block.Attribute attribute = blockAttributeList[blocks[y,x].type];
				if(!blocks[y,x].releaseFlag
					&& blocks[y,x].type != (int)Type.Normal
					&& (attribute.lineXReleaseFlag || attribute.lineYReleaseFlag || attribute.nineReleaseFlag || attribute.swapReleaseTypeSameColorList.Count > 0))
				{
					list.Add(blocks[y,x]);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Turns one random colour block into a line, bomb or cross; false when there is none.
	/// </summary>
	public bool SetSpecialBlock()
	{
		List<Block> list = GetColorBlock();
		if(list.Count == 0)
		{
			return false;
		}
		int[] types = { (int)Type.LineXRelease, (int)Type.LineYRelease, (int)Type.Bomb, (int)Type.CrossRelease };
		list[UnityEngine.Random.Range(0, list.Count)].SetType(types[UnityEngine.Random.Range(0, types.Length)]);
		return true;
	}

	public string[] GetSpriteNamesRebornLock()
	{
		return rebornLockSpriteNames;
	}

	public string GetTimeBombSprite(int count)
	{
		return timeBombSpriteName + count;
	}

	#endregion

	#region 盤面操作

	/// <summary>
	/// Deals the board again: every colour block gets a new colour, with no line ready made.
	/// </summary>
	public void CreateBlocks()
	{
		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				if(blockAttributeList[blocks[y,x].type].sameCheckFlag)
				{
					blocks[y,x].blockColor = -1;
				}
			}
		}
		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				if(blocks[y,x].blockColor < 0)
				{
					blocks[y,x].ChangeBlockColor(RandomColor(x, y));
				}
			}
		}
		stalemateFlag		= false;
		cantSameCheckFlag	= false;
		InitHint();
		judgeFlag			= true;
	}

	/// <summary>
	/// Opens doors: with a key, the door the key was swapped into; by score, every door whose
	/// needScore is reached. An opened door's cells become plain blocks.
	/// </summary>
	public void BreakDoor(Block key, int score, LockDoor.LockType lockType)
	{
		foreach(LockDoor door in FindObjectsOfType<LockDoor>())
		{
			if(door.lockType != lockType || door.effectBlockList.Count == 0)
			{
				continue;
			}
			if(lockType == LockDoor.LockType.Key ? !door.doorBlockList.Exists(b => b == key || (key != null && b == key.swapBlock)) : door.needScore > score)
			{
				continue;
			}
			for(int i = 0; i < door.effectBlockList.Count; i++)
			{
				door.effectBlockList[i].SetLockDoorSprite(null);
				door.effectBlockList[i].releasePossibleStop	= false;
				door.effectBlockList[i].sameCheckFlagStop	= false;
			}
			door.effectBlockList.Clear();
		}
	}

	public void SetChangeFlagTrue()
	{
		changeFlag	= true;
		judgeFlag	= true;
	}

	/// <summary>
	/// The result is up (true) or withdrawn by a continue (false): the board holds still meanwhile.
	/// </summary>
	public void ResultAction(bool result)
	{
		resultFlag	= result;
		catchBlock	= null;
		if(result)
		{
			InitHint();
		}
		else
		{
			stalemateFlag		= false;
			cantSameCheckFlag	= false;
			judgeFlag			= true;
		}
	}

	public void SetMoves5Left()
	{
		SoundManager.PlaySe("Rest5Touch", true);
	}

	private void SendToGame(string method, string value = null)
	{
		if(gameManager != null)
		{
			gameManager.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	#endregion

	#region ヒント

	public void InitHint()
	{
		hintTimer	= 0.0f;
		hintBlockA	= null;
		hintBlockB	= null;
		hintMark.gameObject.SetActive(false);
	}

	/// <summary>
	/// Looks for a swap that makes a line and keeps it as the hint pair; false when there is none.
	/// </summary>
	private bool SearchHint()
	{
		for(int y = 0; y < blockTotalY; y++)
		{
			for(int x = 0; x < blockTotalX; x++)
			{
				Block[] partners = { GetBlock(x + 1, y), GetBlock(x, y + 1) };
				for(int i = 0; i < partners.Length; i++)
				{
					Block a = blocks[y,x], b = partners[i];
					if(b != null && CanSwap(a) && CanSwap(b) && Block.Lock2SwapSuccessCheck(a, b) && SwapMakesRelease(a, b))
					{
						hintBlockA = a;
						hintBlockB = b;
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Shows the hint mark on the hint pair after hintTime seconds of a still board.
	/// </summary>
	public void UpdateHint()
	{
		if(stopFlag || resultFlag || !CheckFree(true))
		{
			hintTimer = 0.0f;
			hintMark.gameObject.SetActive(false);
			return;
		}
		if(hintBlockA == null && !cantSameCheckFlag)
		{
			SearchHint();
		}
		hintTimer += Time.deltaTime;
		bool show = hintBlockA != null && hintTimer >= hintTime;
		if(show)
		{
			hintMark.transform.position = hintBlockA.transform.position;
		}
		if(hintMark.gameObject.activeSelf != show)
		{
			hintMark.gameObject.SetActive(show);
		}
	}

	#endregion
}
