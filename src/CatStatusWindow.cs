/*
 * Shows a cat's status and allows renaming. Open fills the icon, name, size, level, experience
 * progress, charm and placement icon from the master and owned data; Close saves an edited name
 * only when it is valid, then closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 猫ステータスウィンドウ.
/// </summary>
public class CatStatusWindow : MonoBehaviour
{
	[SerializeField]
	private Window				statusWindow = default;
	[SerializeField]
	private Image				catImage = default;
	[SerializeField]
	private InputField			nameInputField = default;
	[SerializeField]
	private Text				levelText = default;
	[SerializeField]
	private Text				expText = default;
	[SerializeField]
	private Image				putIcon = default;
	[SerializeField]
	private Text				charmText = default;

	private UserCatData			userCat;

	/// <summary>
	/// 開く.
	/// </summary>
	public void Open( MstCat mstCat, UserCatData userCat )
	{
		this.userCat					= userCat;
		catImage.sprite					= SpriteAtlasHolder.Instance.GetCatIcon( mstCat.id );
		nameInputField.text				= userCat.name;

		// 猫サイズ
		catImage.transform.SetLocalScale( userCat.size == 0 ? 1.0f : 0.75f );

		MstCatLevel		level			= MstData.GetMstCatLevelFromExp( userCat.stroke );
		MstCatLevel		nextLevel		= MstData.GetMstCatLevel( level.level + 1 );

		// At the highest level there is no next entry, so the current level's exp is shown as the
		// target.
		if( nextLevel == null )
		{
			nextLevel					= level;
		}

		levelText.text					= "Lv." + level.level;
		// For example a cat with 120 stroke whose next level needs 150 shows "exp 120/150".
		expText.text					= "exp " + userCat.stroke + "/" + nextLevel.exp;
		charmText.text					= level.charm + " point";
		putIcon.gameObject.SetActive( userCat.useFlag == (int)UseFlag.Out || userCat.useFlag == (int)UseFlag.Put );

		if( putIcon.gameObject.activeSelf )
		{
			// The index is useFlag plus one, as in the icon nodes.
			putIcon.sprite				= SpriteAtlasHolder.Instance.GetUISprite( "put_icon_" + ( userCat.useFlag + 1 ) );
		}

		statusWindow.openFlag			= true;
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public void Close()
	{
		// Same validity rule as NameInputWindow.CheckName; an invalid name is dropped silently and
		// the window still closes.
		if( !string.IsNullOrEmpty( nameInputField.text ) && MstData.CheckEmptyString( nameInputField.text ) )
		{
			userCat.name = nameInputField.text;
		}

		statusWindow.openFlag = false;
	}
}
