/*
 * Lets the player name a cat. Open records the cat, clears the input and shows its icon; Close
 * accepts the name only when the inherited CheckName passes, writes it into the cat data, closes
 * the window and fires finishEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 猫名入力ウィンドウ.
/// </summary>
public class CatNameInputWindow : NameInputWindow
{
	[SerializeField]
	private Window				window = default;
	[SerializeField]
	private Image				catImage = default;
	public UnityEvent			finishEvent;

	private UserCatData			userCat;

	/// <summary>
	/// 開く.
	/// </summary>
	public void Open( UserCatData userCat )
	{
		this.userCat						= userCat;
		nameInputField.text					= string.Empty;
		catImage.sprite						= SpriteAtlasHolder.Instance.GetCatIcon( userCat.catNo );
		window.openFlag						= true;
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public void Close()
	{
		// An invalid name leaves the window open and the cat's name unchanged.
		if( !CheckName() )
		{
			return;
		}

		userCat.name = nameInputField.text;
		window.openFlag						= false;
		if( finishEvent != null )
		{
			finishEvent.Invoke();
		}
	}
}
