/*
 * Pooled hit flash for a block. Create reuses an inactive instance from effectList or clones this
 * one, then copies the block's position, sprite and sprite scale, activates it and plays "Damage".
 * Activation runs OnEnable, which bounces the sprite's scale in from a squashed shape. Update
 * fades the sprite and deactivates the object, so Create can pick it up again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DamageEffect : MonoBehaviour
{
	/**
	 *  インスペクタ設定変数
	 */

	public	SpriteRenderer		sprite;

	/**
	 *  定数
	 */

	private const float		alphaMoveSpeed		= 6f;


	/**
	 *  変数
	 */

	public	List<DamageEffect>		effectList		= new List<DamageEffect>();

	/// <summary>
	/// Multiplies the sprite's current x and y scale to get the squashed start pose (1.4 wide, 0.6
	/// tall); z is kept.
	/// </summary>
	private readonly Vector2			goalScale			= new Vector2( 1.4f, 0.6f );
	private float						alpha				= 2f;


	/**
	 *  スタート
	 */
	void Start()
	{
	}


	/**
	 *  オブジェクトがアクティブになった時呼ばれる
	 */
	void OnEnable ()
	{
		// Fades from 2 at 6 per second, so Update deactivates the effect about 2 seconds after
		// activation ((2 + 10) / 6).
		alpha	= 2f;

		sprite.transform.localPosition	= Vector3.zero;
		sprite.transform.localEulerAngles	= Vector3.zero;

		Hashtable args = new Hashtable();
		args.Add("scale", new Vector3( sprite.transform.localScale.x * goalScale.x, sprite.transform.localScale.y * goalScale.y, sprite.transform.localScale.z ) );
		args.Add("islocal", true );
		args.Add("easetype", iTween.EaseType.easeOutBounce );
		args.Add("time", 0.3f );
		args.Add("oncompletetarget", this.gameObject );
		args.Add("oncomplete", "ScaleTweenComplete" );

		// ScaleFrom starts at the squashed scale and returns to the current one, which Create
		// copied from the block before SetActive.
		iTween.ScaleFrom( sprite.gameObject, args );
	}


	/**
	 *  更新
	 */
	void Update ()
	{

		if( this.alpha <= -10f )
		{
			gameObject.SetActive( false );
		}

		alpha -= alphaMoveSpeed * Time.deltaTime;

		this.sprite.color = new Color( this.sprite.color.r, this.sprite.color.g, this.sprite.color.b, this.alpha );
	}


	/**
	 *  自身が破棄される時呼ばれる
	 */
	void OnDestroy()
	{
		this.effectList.Remove( this );
	}


	/**
	 *  スケールの変化が終わったら呼ばれる
	 */
	void ScaleTweenComplete()
	{
	}


	/**
	 *  生成する
	 */
	public void Create( Block block )
	{
		DamageEffect		effect		= null;

		// 使用可能のエフェクトがあるか探す
		for( int iLoop = 0; iLoop < effectList.Count; iLoop++ )
		{
			if( effectList[iLoop] == null ) {
				// A destroyed entry empties the whole pool and ends the search, so a fresh clone
				// is made below.
				effectList.Clear();
				break;
			}

			if( effectList[iLoop].gameObject.activeSelf == false )
			{
				effect	= effectList[iLoop];
				break;
			}
		}

		// なければ生成
		if( effect == null )
		{
			effect	= Instantiate( this );
			effectList.Add( effect );
		}

		// パスを設定
		effect.transform.parent = transform.parent;
		effect.transform.localScale = transform.localScale;
		effect.transform.position = block.transform.position;
		// Offsets the effect 10 units along negative local z from the block.
		effect.transform.localPosition += Vector3.back * 10;
		effect.sprite.sprite	= SpriteAtlasHolder.Instance.GetPuzzleSprite( block.sprite.sprite.name );
		effect.sprite.transform.localScale	= block.sprite.transform.localScale;

		effect.gameObject.SetActive( true );

		SoundManager.PlaySe( "Damage", true );
	}
}
