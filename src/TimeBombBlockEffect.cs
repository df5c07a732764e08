/*
 * Pooled effect that flings a sprite away with a spin and fade. Unlike the other effects it has no
 * OnEnable. Create and CreateRestTouch each reuse an inactive instance or clone this one, place
 * and activate it, record goalPos, then call SetTWeen to reset the fade and start the scale and
 * fall tweens. Create shows block2's sprite at block1's spot. CreateRestTouch starts at the block
 * manager's restTouch object with the sprite child hidden. Update spins, fades and finally
 * deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimeBombBlockEffect : MonoBehaviour
{
	/**
	 *  インスペクタ設定変数
	 */

	public	SpriteRenderer		sprite;

	/**
	 *  定数
	 */

	private const float		alphaMoveSpeed		= 3f;


	/// <summary>
	/// Create and CreateRestTouch assign this before calling SetTWeen.
	/// </summary>
	private	Vector3	goalPos;
	/**
	 *  変数
	 */

	public	List<TimeBombBlockEffect>		effectList		= new List<TimeBombBlockEffect>();

	private readonly Vector3			goalScale			= new Vector3( 2.6f, 2.6f, 2.6f );
	/// <summary>
	/// 3, falling 3 per second, reaches -10 after about 4.3 s.
	/// </summary>
	private float				alpha				= alphaMoveSpeed;


	/**
	 *  スタート
	 */
	void Awake()
	{
		// The sprite stays hidden until Create turns it on.
		sprite.gameObject.SetActive( false );
	}


	void SetTWeen (){
		// The reset happens here and not on activation, so a reused instance that ended at -10 or
		// below would be deactivated again at once if SetTWeen were skipped.
		alpha	= alphaMoveSpeed;

		sprite.transform.localPosition	= Vector3.zero;
		sprite.transform.localEulerAngles	= Vector3.zero;
		sprite.transform.localScale		= new Vector3( 1, 1, 1 );


		Hashtable args = new Hashtable();
		// This is an absolute target: it grows from the reset scale of 1 to 2.6.
		args.Add("scale", this.goalScale );
		args.Add("islocal", true );
		args.Add("easetype", iTween.EaseType.easeInCirc );
		args.Add("time", 1.5f );
		args.Add("oncompletetarget", this.gameObject );
		args.Add("oncomplete", "ScaleTweenComplete" );

		iTween.ScaleTo( sprite.gameObject, args );

		args = new Hashtable();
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
	void Update()
	{
		if( this.alpha <= -10f )
		{
			gameObject.SetActive( false );
		}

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
	public void Create( Block block1, Block block2 )
	{
		TimeBombBlockEffect		effect		= null;

		// 使用可能のエフェクトがあるか探す
		for( int iLoop = 0; iLoop < effectList.Count; iLoop++ )
		{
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
		effect.transform.position = block1.transform.position;
		effect.transform.localPosition += Vector3.back * 10;
		// Looks the sprite up by block2's sprite name, not by block1's.
		effect.sprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite( block2.sprite.sprite.name );

		effect.gameObject.SetActive( true );
		// Needed because Awake hid the sprite child, and a reused instance may have been left
		// hidden by CreateRestTouch.
		effect.sprite.gameObject.SetActive( true );

		effect.goalPos = block2.transform.localPosition;
		// Called after activation, since no OnEnable starts the tweens.
		effect.SetTWeen();

		SoundManager.PlaySe( "Damage", true );
	}

	public	void	CreateRestTouch( Block block1 )	{

		TimeBombBlockEffect		effect		= null;

		// 使用可能のエフェクトがあるか探す
		for( int iLoop = 0; iLoop < effectList.Count; iLoop++ )
		{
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
		effect.transform.position = block1.blockManager.restTouch.transform.position;
		effect.transform.localPosition += Vector3.back * 10;
		effect.sprite.sprite = SpriteAtlasHolder.Instance.GetPuzzleSprite( block1.sprite.sprite.name );

		effect.gameObject.SetActive( true );
		// The sprite child stays hidden, but the tweens, fade and timed deactivation still run on
		// it.
		effect.sprite.gameObject.SetActive( false );

		// Here goalPos is the effect's own position, not a block's.
		effect.goalPos = effect.transform.localPosition;
		effect.SetTWeen();

		SoundManager.PlaySe( "Damage", true );
	}
}
