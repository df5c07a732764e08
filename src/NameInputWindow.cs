/*
 * Base for name-entry windows, holding the shared input field and its validity check, which
 * subclasses call before accepting a name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 名前入力ウィンドウ.
/// </summary>
public abstract class NameInputWindow : MonoBehaviour
{
	[SerializeField]
	protected InputField		nameInputField = default;

	/// <summary>
	/// 名前入力チェック.
	/// </summary>
	public bool CheckName()
	{
		// Valid only when the text is non-empty and MstData.CheckEmptyString returns true for it.
		return (
			!string.IsNullOrEmpty( nameInputField.text ) &&
			MstData.CheckEmptyString( nameInputField.text )
		);
	}
}
