/*
 * Lets the player choose a large or small size for a cat. Open records the cat and callback, fills
 * every preview image with its icon and defaults to large; ClickSelect shows a scaled preview and
 * the size name in a confirmation window; ClickConfirm writes the choice, closes both windows and
 * calls the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// サイズ変更ウィンドウ.
/// </summary>
public class CatSizeWindow : MonoBehaviour
{
	[SerializeField]
	private Window				sizeWindow = default;
	[SerializeField]
	private Image[]				catImages = default;
	[SerializeField]
	private Toggle				largeToggle = default;
	
	private UserCatData			userCat;
	private Action			    finishAction;

	// サイズ変更確認
	[SerializeField]
	private Window				confirmWindow = default;
	[SerializeField]
	private Text				sizeText = default;

	/// <summary>
	/// 開く.
	/// </summary>
	public void Open( UserCatData userCat, Action finishAction = null )
	{
		this.userCat = userCat;
		this.finishAction = finishAction;

		// 画像
		Sprite sp = SpriteAtlasHolder.Instance.GetCatIcon( userCat.catNo );
		for( int i = 0, max = catImages.Length; i < max; ++i )
		{
			catImages[i].sprite = sp;
		}

		sizeWindow.openFlag = true;
		largeToggle.isOn = true;
	}

	/// <summary>
	/// サイズ選択.
	/// </summary>
	public void ClickSelect()
	{
		// The preview uses the third image, so catImages needs at least three entries.
		catImages[2].transform.SetLocalScale( largeToggle.isOn ? 1.0f : 0.75f );
		sizeText.text = Localization.GetText( largeToggle.isOn ? "t302" : "t301" );
		confirmWindow.openFlag = true;
	}

	/// <summary>
	/// 確定.
	/// </summary>
	public void ClickConfirm()
	{
		// Confirming also sets the mix state to Win and the wait to zero.
		userCat.mix = MainGameMode.Win;
        // Large stores 0 and small stores 1, the values other views map to scales 1.0 and 0.75.
        userCat.size = largeToggle.isOn ? 0 : 1;
        userCat.wait = 0;

		sizeWindow.openFlag			= false;
		confirmWindow.openFlag		= false;
		if( finishAction != null ){
			finishAction();
		}
	}
}
