/*
 * Collects child UINotice components, inactive ones included, when reset in the editor, and at
 * Start registers all of them before refreshing any.
 */
using UnityEngine;

public class UINoticeSupporter : MonoBehaviour {
	[SerializeField]
	private UINotice[] uINotice;

	private void Reset() {
		uINotice = gameObject.GetComponentsInChildren<UINotice>(true);
	}

	private void Start() {
		for(int i = 0, max = uINotice.Length; i < max; i++) {
			if(uINotice[i] == null) {
				continue;
			}
			uINotice[i].Register();
		}
		for(int i = 0, max = uINotice.Length; i < max; i++) {
			if(uINotice[i] == null) {
				continue;
			}
			uINotice[i].Refresh();
		}
	}
}
