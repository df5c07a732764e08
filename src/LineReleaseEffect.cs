/*
 * Pooled line-clear streak. Create reuses an inactive instance or clones this one, places it on
 * the block, activates it and plays "LineRelease". OnEnable sets the sprite to 300 x 100 and
 * collapses the root's x scale almost to zero. Update widens it at a growing speed while fading,
 * then deactivates it for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineReleaseEffect : MonoBehaviour
{
	/**
	 *  インスペクタ設定変数
	 */

	public	SpriteRenderer		sprite;

	/**
	 *  定数
	 */

	private const float		scaleMoveSpeed		= 10f;
	private const float		alphaMoveSpeed		= 3f;


	/**
	 *  変数
	 */

	public	List<LineReleaseEffect>		effectList		= new List<LineReleaseEffect>();

	private float		scaleX				= 0.01f;
	private float		scaleMoveX			= 0;
	private float		alpha				= 2f;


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
		alpha	= 2f;

		sprite.transform.localPosition	= Vector3.zero;
		sprite.transform.localEulerAngles	= Vector3.zero;
		sprite.transform.localScale		= new Vector3( 300, 100, 1 );

		// Overrides the field's starting value on every activation so reused instances restart
		// from a near-zero width.
		scaleX	= 0.0001f;
		scaleMoveX	= 0;
		transform.localScale = new Vector3( scaleX, 1f, 1f );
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

		scaleMoveX += scaleMoveSpeed * Time.deltaTime;
		// Speed rises by 10 per second and is added every frame, so growth depends on frame rate:
		// at 60 fps the first frame adds about 0.17, and after one second x scale is near 305.
		scaleX += scaleMoveX;
		transform.localScale = new Vector3( scaleX, 1f, 1f );

		// Alpha starts at 2 and falls 3 per second, so deactivation comes about 4 seconds after
		// activation.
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
	 *  生成する
	 */
	public void Create( Block block )
	{
		LineReleaseEffect		effect		= null;

		// 使用可能のエフェクトがあるか探す
		for( int iLoop = 0; iLoop < effectList.Count; iLoop++ )
		{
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
		// This offset reuses scaleMoveSpeed, so the effect sits 10 units along negative local z.
		effect.transform.localPosition += Vector3.back * scaleMoveSpeed;

		effect.gameObject.SetActive( true );

		SoundManager.PlaySe( "LineRelease", true );
	}
}
