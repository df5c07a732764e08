/*
 * Shared pool for a block's release animation. The static Create finds a prototype once, reuses an
 * inactive pooled instance or clones it, copies the block's position, sprite, scale and particle
 * material, and activates it. Flower-type blocks shrink and spin away, then show their particle.
 * Other blocks hop upward with a random tilt and fade. Both paths end in TweenEnd. The block
 * type's optional start and finish callbacks in blockAttributeList run at Create and at TweenEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReleaseEffect : MonoBehaviour
{
	/// <summary>
	/// Static, so every caller shares one prototype and one pool.
	/// </summary>
	public	static ReleaseEffect	original;
	public	static List<ReleaseEffect>		effectList		= new List<ReleaseEffect>();

	/**
	 *  インスペクタ設定変数
	 */

	public	SpriteRenderer		sprite;
	public	ParticleSystem		particle;

	/**
	 *  定数
	 */

	private const float		alphaMoveSpeed		= 6f;


	/**
	 *  変数
	 */
	private bool		flower;
	private Block		target;
	/// <summary>
	/// With a factor of 1, the scale tween in OnEnable targets the scale just set, so it bounces
	/// without changing size.
	/// </summary>
	private readonly float		goalScale			= 1f;
	private float				alpha				= 2f;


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
		sprite.transform.localScale		= new Vector3( 44, 44, 44 );

		// Create sets flower before activation, so this branch matches the block being released.
		if(flower ){
			sprite.color = Color.white;
			Hashtable args = new Hashtable();
			args.Add("scale", new Vector3( 0,0,0) );
			args.Add("islocal", true );
			args.Add("easetype", iTween.EaseType.easeInBack );
			args.Add("time", 0.3f);
			args.Add("oncomplete", "TweenEnd" );
			args.Add("oncompletetarget", this.gameObject );
			iTween.ScaleTo( sprite.gameObject, args );

			args = new Hashtable();
			args.Add("rotation", new Vector3(0,0,360) );
			args.Add("islocal", true );
			args.Add("easetype", iTween.EaseType.easeInCirc );
			args.Add("time", 0.3f );
			iTween.RotateTo( sprite.gameObject, args );
		}else{
			Hashtable args = new Hashtable();
			args.Add("scale", new Vector3( sprite.transform.localScale.x * goalScale, sprite.transform.localScale.y * goalScale, sprite.transform.localScale.z ) );
			args.Add("islocal", true );
			args.Add("easetype", iTween.EaseType.easeOutBounce );
			args.Add("time", 0.3f );
			iTween.ScaleTo( sprite.gameObject, args );

			args = new Hashtable();
			// The int overload of Random.Range excludes the maximum, giving -90 to 89 degrees.
			args.Add("rotation", new Vector3( 0f, 0f, Random.Range( -90, 90 ) ) );
			args.Add("islocal", true );
			args.Add("easetype", iTween.EaseType.easeInCirc );
			args.Add("time", 0.3f );
			iTween.RotateTo( sprite.gameObject, args );

			args = new Hashtable();
			args.Add("position", new Vector3( 0f, 10f, -1f ) );
			args.Add("islocal", true );
			args.Add("easetype", iTween.EaseType.easeOutBack );
			args.Add("time", 0.7f );
			args.Add("oncomplete", "TweenEnd" );
			args.Add("oncompletetarget", this.gameObject );

			iTween.MoveTo( sprite.gameObject, args );
		}
	}

	void TweenEnd (){
		// Uses the block stored by Create, so the finish callback gets the same block the start
		// callback got.
		if(target != null && target.blockManager.blockAttributeList[target.type].releaseTweenFinishMethodListBlock != null ) {
			target.blockManager.blockAttributeList[target.type].releaseTweenFinishMethodListBlock( target );
		}
		if(flower){
			particle.gameObject.SetActive( true );
		}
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
		// Flower effects keep the white set in OnEnable; only the other path fades, over about 2 s
		// ((2 + 10) / 6).
		if(!flower){this.sprite.color = new Color( this.sprite.color.r, this.sprite.color.g, this.sprite.color.b, this.alpha );}
	}


	/**
	 *  生成する
	 */
	public static void Create( Block block )
	{
		// The prototype is looked up only once and cached; the first match is taken.
		if( original == null ) original = FindObjectsOfTypeIncludingAssets( typeof( ReleaseEffect ) )[0] as ReleaseEffect;

		ReleaseEffect		effect		= null;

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
			effect	= Instantiate( original );
			effectList.Add( effect );
		}
		// This must be set before SetActive below, because OnEnable picks its tween from it.
		effect.flower = (block.type == (int)BlockManager.Type.Flower || block.type == (int)BlockManager.Type.Flower2 || block.type == (int)BlockManager.Type.Flower3);
		effect.target = block;
		if( effect.target != null && effect.target.blockManager.blockAttributeList[effect.target.type].releaseTweenStartMethodListBlock != null ) {
			effect.target.blockManager.blockAttributeList[effect.target.type].releaseTweenStartMethodListBlock( effect.target );
		}
		// The particle stays hidden until TweenEnd turns it on after the shrink.
		if(effect.flower){effect.particle.gameObject.SetActive(false);}
		// パスを設定
		effect.transform.parent = block.transform.parent;
		effect.transform.localScale = original.transform.localScale;
		effect.transform.position = block.transform.position;
		effect.transform.localPosition += Vector3.back * 3f;
		effect.sprite.sprite	= block.sprite.sprite;
		effect.sprite.transform.localScale	= block.sprite.transform.localScale;
		// Takes the block's particle material so the burst matches that block.
		effect.particle.GetComponent<Renderer>().material = block.particle.GetComponent<Renderer>().material;
		effect.gameObject.SetActive( true );
	}
}
