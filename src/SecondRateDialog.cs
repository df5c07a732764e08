/*
 * Runs a rating prompt flow. RateCheck decides at most once per component whether to show the
 * first dialog, using a saved counter and thresholds from GeneralController. The button handlers
 * then step between the rate dialog, a comment form and a final dialog, and send the comment as
 * feedback.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR.FeedBack;

public class SecondRateDialog : MonoBehaviour
{
	//アプリケーション評価ポップ文言類
	public static string secondRateMeesageString = string.Empty;
	public static string secondRateButtonYString = string.Empty;
	public static string secondRateButtonNoString = string.Empty;

	//起動される画面一覧
	[SerializeField] private GameObject dialog1;
	[SerializeField] private GameObject dialog2;
	[SerializeField] private GameObject dialog3;
	[SerializeField] private GameObject rateDialog;

	//意見欄
	[SerializeField] private InputField inputField;

	//判定済みか
	private bool rateFlg = false;


	//評価ダイアログを表示するか判定する
	public bool RateCheck (bool clear)
	{
		if (this.rateFlg) {
			return false;
		} else {
			// Set before any other check, so even a call that returns false blocks every later
			// call on this instance.
			this.rateFlg = true;

			int count = GeneralController.RateDialogShowCount;

			// A show count of -1 turns the prompt off without touching the counter.
			if (count == -1) {
				return false;
			}
			SaveData.Instance.appRateCount++;
			// Example: with count 3 and appRateCount at 2, the counter becomes 3 and passes; at 1
			// it becomes 2 and returns false.
			if (SaveData.Instance.appRateCount < count) {
				return false;
			}
			if (GeneralController.RateDialogShowWin == 0) {
				// A win setting of 0 shows the prompt whether or not the caller passed clear.
				clear = true;
			}
			return Initialize (clear);
		}
	}
		

	private bool Initialize (bool clear)
	{
		if (!clear) {
			return false;
		}
		int flag = SaveData.Instance.secondAppRateFlg;
		//すでに表示済みならreturn;
		if (flag == 1) {
			return false;
		}


		// Marked before the dialog is shown, so the first dialog appears at most once while the
		// saved flag stays 1.
		SaveData.Instance.secondAppRateFlg = 1;
		this.dialog1.gameObject.SetActive (true);

		return true;
	}

	public void DialogPositive1 ()
	{
		this.dialog1.gameObject.SetActive (false);
		this.rateDialog.gameObject.SetActive(true);
	}

	public void Dialognegative1 ()
	{
		this.dialog1.gameObject.SetActive (false);
		this.dialog2.gameObject.SetActive (true);
	}

	public void DialogPositive2 ()
	{
		// An empty comment keeps the form open and sends nothing.
		if (string.IsNullOrEmpty (this.inputField.text)) {
			return;
		}

		this.dialog2.gameObject.SetActive (false);
		// Feedback type 0 is sent with no callbacks, so its result is not checked and the dialogs
		// move on at once.
		this.dialog3.gameObject.SetActive (true);

		//項目を現時点でセットで送る
		JALNEDOR.FeedBack.FeedBackManager.Send(
			MainManager.User.GenerateId,
			0,
			this.inputField.text,
			Application.version
		);
	}

	public void Dialognegative2 ()
	{
		this.dialog2.gameObject.SetActive (false);
	}

	public void DialogPositive3 ()
	{
		this.dialog3.gameObject.SetActive (false);
	}

	public void DialogDebugButton ()
	{
		this.dialog1.gameObject.SetActive (true);
	}
}
