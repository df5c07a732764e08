using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 四葉のクローバー
/// </summary>
public class Clover : MonoBehaviour {
	/// <summary>
	/// 位置
	/// </summary>
	public enum LeafPosition
	{
		Top		= 0,
		Right	= 1,
		Under	= 2,	// 下
		Left	= 3,
		Max		= 4,
	}
	/// <summary>
	/// 葉
	/// </summary>
	[System.Serializable]
	public class Leaf
	{
		public SpriteRenderer	sprite;			// スプライト
		public int				color;			// 色
		public bool				breakFlag;		// 破壊フラグ
		public bool				broken;			// 破壊フラグ
	}
	/// <summary>
	/// 葉リスト
	/// </summary>
	public List<Leaf>	leafList = new List<Leaf>();



	/// <summary>
	/// パーフェクト用パーティクル
	/// </summary>
	[SerializeField]
	private ParticleSystem		parfectParticle;



	/// <summary>
	/// 参照ブロック
	/// </summary>
	[HideInInspector]
	public Block			blockRef;
	/// <summary>
	/// スプライト
	/// </summary>
	[HideInInspector]
	public SpriteRenderer	spriteRef;
	/// <summary>
	/// ブロックマネージャ
	/// </summary>
	[HideInInspector]
	public BlockManager		blockManager;
	/// <summary>
	/// 破壊フラグ
	/// </summary>
	public	bool	broken;



	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="cloverNum">One of the clover number values.</param>
	/// <param name="blockColorNum">One of the block color number values.</param>
	/// <param name="sprite">One of the sprite values.</param>
	/// <param name="blockManager">One of the block manager values.</param>
	/// <param name="block">Block.</param>
	public void InitClover( int cloverNum, int blockColorNum, SpriteRenderer sprite, BlockManager blockManager, Block block )
	{
		// 葉初期化
		if( leafList == null )
		{
			return ;
		}
		// Leaves past index 3 are skipped here and in the completion check in Update, but
		// ColorCheck and ColorBreak still go through them.
		for( int i = 0, max = this.leafList.Count; i < max; ++ i )
		{
			// 配列外はスルー
			if( leafList[i] == null || i >= (int)LeafPosition.Max ) continue;
			// Leaf colours are 1-based (1..blockColorNum), so ColorCheck compares against color +
			// 1.
			leafList[i].color	= Random.Range( 0, blockColorNum ) + 1;
			// The first cloverNum leaves start intact; e.g. cloverNum 2 leaves indices 2 and 3
			// already broken.
			leafList[i].broken	= ( cloverNum <= i );
			// A broken leaf shows the shared broken sprite instead of its colour sprite.
			leafList[i].sprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite( "block_42_" + ( leafList[i].broken ? "6" : leafList[i].color.ToString() ) );
		}
		this.spriteRef	= sprite;
		if( this.spriteRef != null )
		{
			// スプライト
			this.spriteRef.gameObject.SetActive( false );
			this.spriteRef.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite( "block_42_7" );
        }
		if( this.parfectParticle != null )
		{
			// パーティクル
			this.parfectParticle.gameObject.SetActive( false );
		}
        this.blockManager = blockManager;
		this.blockRef	= block;
	}
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if( spriteRef != null )
		{
			// Completion runs once: after broken becomes true, this block never runs again, so
			// cloverCurrent is counted once per clover.
			if( broken == false )
			{
				// まだ崩れていない
				broken = true;
				for( int i = 0, max = this.leafList.Count; i < max; ++ i )
				{
					if( leafList[i] == null || i >= (int)LeafPosition.Max ) continue;
					if( leafList[i].broken == false )
					{
						// 葉っぱが取れてないので
						broken = false;
						break;
					}
				}
				if( broken )
				{
					// 葉っぱがすべて崩れた
					spriteRef.gameObject.SetActive( true );
					if( blockManager != null )
					{
						blockManager.cloverCurrent ++;
                    }
					// 葉を非表示
					for( int i = 0, max = this.leafList.Count; i < max; ++ i )
					{
						// Unlike the check above, this hides every leaf, including any past index
						// 3.
						if( leafList[i] == null ) continue;
						leafList[i].sprite.gameObject.SetActive( false );
					}

					if( blockRef != null )
					{
						// Turns the block into type 16 and unlinks the clover so the block stops
						// routing matches here.
						blockRef.SetType( (int)BlockManager.Type.Empty );
						blockRef.clover	= null;
					}
				}
			}
		}
	}
	/// <summary>
	/// カラーチェック
	/// </summary>
	/// <returns><c>true</c>, if check was colored, <c>false</c> otherwise.</returns>
	/// <param name="color">Color.</param>
	/// <param name="allBreak">If set to <c>true</c> all break.</param>
	/// <param name="allColor">If set to <c>true</c> all color.</param>
	public bool ColorCheck( int color, bool allBreak, bool allColor )
	{
		// Marks leaves only; nothing breaks until ColorBreak runs.
		bool bResult = false;
		if( broken || this.leafList == null || this.leafList.Count <= 0 )
		{
			return bResult;
		}
		for( int i = 0, max = this.leafList.Count; i < max; ++ i )
		{
			if( leafList[i] == null || leafList[i].broken ) continue;
			// allColor marks any unbroken leaf whatever its colour.
			if( ( leafList[i].color == color + 1 ) || allColor )
			{
				leafList[i].breakFlag = true;
				bResult = true;
				// Without allBreak only the first matching unbroken leaf in list order is marked.
				if( allBreak == false )
				{
					// オールじゃなかったらここまで
					return bResult;
				}
			}
		}
		return bResult;
	}
	/// <summary>
	/// カラー破壊
	/// </summary>
	public void ColorBreak()
	{
		if( broken || this.leafList == null || this.leafList.Count <= 0 )
		{
			return;
		}
		for( int i = 0, max = this.leafList.Count; i < max; ++ i )
		{
			// Only leaves marked by ColorCheck break; breakFlag is never cleared, so a marked leaf
			// stays marked.
			if( leafList[i] == null || leafList[i].breakFlag == false || leafList[i].broken ) continue;
			leafList[i].broken = true;
			leafList[i].sprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite( "block_42_6" );
		}
	}
}
