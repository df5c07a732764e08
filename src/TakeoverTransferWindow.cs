/*
 * Moves another account's data onto this device from a serial and password. As with registration,
 * Open creates the Takeover client once and shows the window from its callbacks. ClickOK rejects
 * empty fields and this device's own serial before calling TransferData, and every failure shows a
 * localized message and clears the busy flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TakeoverTransferWindow : MonoBehaviour {
	private JALNEDOR.Takeover takeover;
	[SerializeField]
	private Window takeoverWindow;
	private bool isConnect = false;
	[SerializeField]
	private InputField serialInputField;
	[SerializeField]
	private InputField passwordInputField;
	[SerializeField]
	private Window successWindow;
	[SerializeField]
	private Window failedWindow;
	[SerializeField]
	private Text failedText;

	public void Open() {
		if(isConnect) {
			return;
		}
		if(takeover == null) {
			isConnect = true;
			takeover = new JALNEDOR.Takeover(OpenTakeoverWindow, OpenTakeoverWindow, OpenTakeoverWindow, OpenTakeoverWindow);
			if(string.IsNullOrEmpty(takeover.Uid) && !string.IsNullOrEmpty(SaveData.Instance.takeoverUid)) {
				takeover.Uid = SaveData.Instance.takeoverUid;
			}
		} else {
			Initialize();
			takeoverWindow.openFlag = true;
		}
	}

	private void OpenTakeoverWindow() {
		isConnect = false;
		Initialize();
		takeoverWindow.openFlag = true;
	}

	private void OpenTakeoverWindow(JALNEDOR.TakeoverJson json) {
		if(json != null && json.takeover != null) {
			SaveData.Instance.takeoverUid = json.takeover.uid;
		}
		OpenTakeoverWindow();
	}

	private void Initialize() {
		serialInputField.text = string.Empty;
		passwordInputField.text = string.Empty;
	}

	public void ClickOK() {
		if(isConnect) {
			return;
		}
		if(string.IsNullOrEmpty(serialInputField.text)) {
			Failed("t375");
			return;
		}
		if(string.IsNullOrEmpty(passwordInputField.text)) {
			Failed("t376");
			return;
		}
		// Entering this device's own public id is refused with t446.
		if(serialInputField.text == SaveData.PublicId) {
			Failed("t446");
			return;
		}
		isConnect = true;
		takeover.TransferData(MainManager.User.GenerateId, serialInputField.text, passwordInputField.text, Success, () => Failed("t383"));
	}

	/// <summary>
	/// isConnect is left set, so after a successful transfer Open and ClickOK no longer react.
	/// </summary>
	private void Success(JALNEDOR.TakeoverJson json) {
		// The moved account's generate_id (the register's data): the next start logs in as that account.
		MainManager.User.GenerateId = json.takeover.data;
		successWindow.openFlag = true;
	}

	/// <summary>
	/// Local checks and the request's failure callback all end here, allowing another try.
	/// </summary>
	private void Failed(string key) {
		isConnect = false;
		failedText.text = Localization.GetText(key);
		failedWindow.openFlag = true;
	}
}
