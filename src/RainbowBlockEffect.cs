using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pooled effect that sends a block's sprite spinning away. Create reuses an inactive instance or
/// clones this one, places it on the block with the block's sprite, activates it and plays
/// "Rainbow". OnEnable grows the sprite from 44 to 2.6 times that over 1.5 s and drops it 500 units
/// over 1 s. Update meanwhile spins and fades it, then deactivates it for reuse.
/// </summary>
public class RainbowBlockEffect : MonoBehaviour
{
	/**
	 *  インスペクタ設定変数
	 */

	public	SpriteRenderer		sprite;

	/**
	 *  定数
	 */

	private const float		alphaMoveSpeed		= 3f;


	/**
	 *  変数
	 */

	public	List<RainbowBlockEffect>		effectList		= new List<RainbowBlockEffect>();

	private readonly float		goalScale			= 2.6f;
	/// <summary>
	/// Reuses alphaMoveSpeed as the start value: 3, falling 3 per second, reaches -10 after about
	/// 4.3 s.
	/// </summary>
	private float				alpha				= alphaMoveSpeed;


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
		alpha	= alphaMoveSpeed;

		sprite.transform.localPosition	= Vector3.zero;
		sprite.transform.localEulerAngles	= Vector3.zero;
		sprite.transform.localScale		= new Vector3( 44, 44, 44 );

		Hashtable args = new Hashtable();
		// 2.6 x 44 gives a target scale of 114.4 on every axis.
		args.Add("scale", this.goalScale * sprite.transform.localScale );
		args.Add("islocal", true );
		args.Add("easetype", iTween.EaseType.easeInCirc );
		args.Add("time", 1.5f );
		args.Add("oncompletetarget", this.gameObject );
		args.Add("oncomplete", "ScaleTweenComplete" );

		iTween.ScaleTo( sprite.gameObject, args );

		args = new Hashtable();
		// The sprite's position was just reset to zero, so this target is always (0, -500, -1).
		args.Add("position", sprite.transform.localPosition + new Vector3( 0f, -500f, -1f ) );
		args.Add("islocal", true );
		args.Add("easetype", iTween.EaseType.easeInBack );
		args.Add("time", 1f );
		args.Add("oncompletetarget", this.gameObject );

		iTween.MoveTo( sprite.gameObject, args );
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

		// Adds 720 degrees per second around z, independent of the tweens.
		sprite.transform.localEulerAngles += Vector3.forward * Time.deltaTime * 360 * 2f;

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
		RainbowBlockEffect		effect		= null;

		// 使用可能のエフェクトがあるか探す
		for( int iLoop = 0; iLoop < effectList.Count; iLoop++ )
		{
			// Only inactive instances are reused; active ones are still playing.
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
		effect.transform.localPosition += Vector3.back * 10;
		effect.sprite.sprite	= block.sprite.sprite;

		effect.gameObject.SetActive( true );

		SoundManager.PlaySe( "Rainbow", true );
	}
}
