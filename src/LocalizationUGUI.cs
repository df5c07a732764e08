/*
 * Writes the localized string for key into a Text, found on the same object if unset, on enable
 * and whenever a new non-empty key arrives.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LocalizationUGUI : MonoBehaviour {
	public Text text;
	public string key;

	private void OnEnable() {
		SetText();
	}

	private void SetText() {
		if(text == null) {
			text = GetComponent<Text>();
		}
		Localization.SetLocalizationText(key, ref text);
	}

	public void SetKey(string key) {
		if(string.IsNullOrEmpty(key) || this.key == key) {
			return;
		}
		this.key = key;
		SetText();
	}
}
