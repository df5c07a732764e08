/*
 * Registers or changes the password used to move this account to another device. Open creates the
 * Takeover client once and shows the window from its callbacks; later opens show it directly.
 * ClickRegister validates the two password fields, then either inserts a new record or updates the
 * existing password, and the success callback stores the returned uid and password in SaveData.
 * isConnect blocks reopening or resubmitting while a request is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class TakeoverRegisterWindow : MonoBehaviour {
	private JALNEDOR.Takeover takeover;
	[SerializeField]
	private Window window;
	[SerializeField]
	private GameObject passExistObject;
	private bool isConnect = false;
	[SerializeField]
	private InputField serialText;
	[SerializeField]
	private InputField passwordInputField;
	[SerializeField]
	private InputField confirmInputField;
	[SerializeField]
	private Window infoWindow;
	[SerializeField]
	private Text infoText;

	private string inputPassword = string.Empty;
	private string infoKey = string.Empty;

	/// <summary>
	/// On first open the window appears from the constructor's callbacks, not here; a uid already
	/// in SaveData is handed to a new client that has none.
	/// </summary>
	public void Open() {
		if(isConnect) {
			return;
		}

		if(takeover == null) {
			isConnect = true;
			takeover = new JALNEDOR.Takeover(OpenWindow, OpenWindow, OpenWindow, OpenWindow);
			if(string.IsNullOrEmpty(takeover.Uid) && !string.IsNullOrEmpty(SaveData.Instance.takeoverUid)) {
				takeover.Uid = SaveData.Instance.takeoverUid;
			}
		} else {
			Initialize();
			window.openFlag = true;
		}
		passExistObject.SetActive(!string.IsNullOrEmpty(SaveData.Instance.takeoverPassword));
	}

	private void OpenWindow() {
		isConnect = false;
		Initialize();
		window.openFlag = true;
	}

	private void OpenWindow(JALNEDOR.TakeoverJson json) {
		// Keeps the uid from the response in SaveData before opening.
		if(json != null && json.takeover != null) {
			SaveData.Instance.takeoverUid = json.takeover.uid;
		}
		OpenWindow();
	}

	private void Initialize() {
		if(!string.IsNullOrEmpty(SaveData.PublicId)) {
			serialText.text = SaveData.PublicId;
		} else {
			serialText.text = "--------";
		}

		if(!string.IsNullOrEmpty(SaveData.Instance.takeoverPassword)) {
			passwordInputField.text = SaveData.Instance.takeoverPassword;
			confirmInputField.text = SaveData.Instance.takeoverPassword;
		}
	}

	public void ClickRegister() {
		if(isConnect || string.IsNullOrEmpty(SaveData.PublicId)) {
			return;
		}
		// Passwords must be 4 to 15 characters, so 3 or 16 characters give t443, and the confirm
		// field must match exactly.
		if(string.IsNullOrEmpty(passwordInputField.text) || passwordInputField.text.Length < 4 || passwordInputField.text.Length > 15) {
			OpenInfo("t443");
			return;
		}
		if(passwordInputField.text != confirmInputField.text) {
			OpenInfo("t444");
			return;
		}
		inputPassword = passwordInputField.text;

		// With a saved password, reusing it gives t445, otherwise the old and new ones are sent as
		// an update; with none, a new record is inserted. infoKey picks the success text for
		// whichever request ran.
		if(!string.IsNullOrEmpty(SaveData.Instance.takeoverPassword)) {
			if(SaveData.Instance.takeoverPassword == inputPassword) {
				OpenInfo("t445");
				return;
			}
			isConnect = true;
			LoadingWindow.OpenLoad();
			takeover.UpdatePassword(SaveData.Instance.takeoverPassword, inputPassword, SuccessInsertData, FailedInsertData);
			infoKey = "t384";
		} else {
			isConnect = true;
			LoadingWindow.OpenLoad();
			takeover.InsertData(MainManager.User.GenerateId, SaveData.PublicId, inputPassword, MainManager.User.GenerateId, SuccessInsertData, FailedInsertData, (json) => FailedInsertData());
			infoKey = "t382";
		}
	}

	private void SuccessInsertData(JALNEDOR.TakeoverJson json) {
		LoadingWindow.CloseLoad();
		isConnect = false;
		if(json != null && json.takeover != null) {
			SaveData.Instance.takeoverUid = json.takeover.uid;
		}
		SaveData.Instance.takeoverPassword = inputPassword;
		passExistObject.SetActive(!string.IsNullOrEmpty(SaveData.Instance.takeoverPassword));
		
		OpenInfo(infoKey);
	}

	/// <summary>
	/// Clears the busy flag so the user can retry after the error.
	/// </summary>
	private void FailedInsertData() {
		isConnect = false;
		LoadingWindow.CloseLoad();
		LoadingWindow.OpenError();
	}

	private void OpenInfo(string key) {
		infoText.text = Localization.GetText(key);
		infoWindow.openFlag = true;
	}
}
