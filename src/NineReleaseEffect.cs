using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pooled burst for a block. Create reuses an inactive instance or clones this one, puts it on the
/// block with the block's sprite, activates it and plays "Bomb". OnEnable resets the sprite to
/// scale 44 and bounces it up to three times that in 0.3 s. Update fades the sprite quickly and
/// deactivates it for reuse.
/// </summary>
public class NineReleaseEffect : MonoBehaviour
{
	/**
	 *  インスペクタ設定変数
	 */

	public	SpriteRenderer		sprite;

	/**
	 *  定数
	 */

	private const float		alphaMoveSpeed		= 10f;


	/**
	 *  変数
	 */

	public	List<NineReleaseEffect>		effectList		= new List<NineReleaseEffect>();

	private readonly float		goalScale			= 3f;
	private float				alpha				= 5f;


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
		// Starts at 5 and falls 10 per second, so the effect deactivates about 1.5 s after
		// activation.
		alpha	= 5f;

		sprite.transform.localPosition	= Vector3.zero;
		sprite.transform.localEulerAngles	= Vector3.zero;
		sprite.transform.localScale		= new Vector3( 44, 44, 44 );

		Hashtable args = new Hashtable();
		// 3 x 44 gives a target scale of 132 on every axis.
		args.Add("scale", this.goalScale * sprite.transform.localScale );
		args.Add("islocal", true );
		args.Add("easetype", iTween.EaseType.easeOutBounce );
		args.Add("time", 0.3f );
		args.Add("oncompletetarget", this.gameObject );
		args.Add("oncomplete", "ScaleTweenComplete" );

		iTween.ScaleTo( sprite.gameObject, args );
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
		NineReleaseEffect		effect		= null;

		// 使用可能のエフェクトがあるか探す
		for( int iLoop = 0; iLoop < effectList.Count; iLoop++ )
		{
			// A destroyed entry empties the pool and stops the search, forcing a new clone.
			if( effectList[iLoop] == null ) {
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
		// This offset reuses alphaMoveSpeed, so the effect sits 10 units along negative local z
		// from the block.
		effect.transform.localPosition += Vector3.back * alphaMoveSpeed;
		effect.sprite.sprite	= block.sprite.sprite;

		effect.gameObject.SetActive( true );

		SoundManager.PlaySe( "Bomb", false );
	}
}
