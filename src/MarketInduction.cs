/*
 * Shows an update prompt from version data received from a server. DataSet stores the values in
 * static fields and raises ShowStart. The next Update of an instance clears that flag and runs
 * DialogCheck once. DialogCheck fills the texts, opens the window only when showing is enabled,
 * the server version is newer and the prompt has not opened yet, and shows or hides the close
 * button depending on the force flag.
 */
using UnityEngine;
using JALNEDOR;
using JALNEDOR.Serialize;
using UnityEngine.UI;

public class MarketInduction : MonoBehaviour
{
    [SerializeField]
    Window window = null;
    [SerializeField]
    GameObject closeButton = null;
    [SerializeField]
    Text titleText = null;
    [SerializeField]
    Text titleSubText = null;

    //ダイアログ表示フラグ
    public static bool ShowFlg = false;

    //マーケットへの遷移か？
    public static bool MarketUpdateFlg = false;

    /// <summary>
    /// These server values are static, so a single DataSet call reaches any instance.
    /// </summary>
    static string ServerAppMessage = string.Empty;

    static string ServerAppMessageEn = string.Empty;

    static string ServerAppTitle = string.Empty;

    static string ServerAppTitleEn = string.Empty;

    static string ServerAppVer = "1.0.0";

    static int ServerAppShow = 0;

    static int ServerAppForce = 0;

    static int ServerAppVerLower = 0;

    public static int AppVersion = 1;
    public static bool ShowStart = false;

    /// <summary>
    /// This can be called without an instance; the dialog itself is checked later, on a frame where
    /// an instance's Update runs.
    /// </summary>
    public static void DataSet(string serverAppVer, string serverAppMessage, string serverAppMessageEn, string serverAppTitle, string serverAppTitleEn, int serverAppShow, int serverAppVerLower, int serverAppForce)
    {
        ServerAppVer = serverAppVer;
        ServerAppMessage = serverAppMessage;
        ServerAppMessageEn = serverAppMessageEn;
        ServerAppTitle = serverAppTitle;
        ServerAppTitleEn = serverAppTitleEn;
        ServerAppShow = serverAppShow;
        ServerAppVerLower = serverAppVerLower;
        ServerAppForce = serverAppForce;

        ShowStart = true;
    }

    void Update()
    {
        #region ダイアログ表示判定
        // ShowStart is cleared before the check, so a single DataSet call produces a single check.
        if(ShowStart == true)
        {
            ShowStart = false;
            DialogCheck();
        }
        #endregion
    }   //Update

    public void YesButton()
    {
        // This opens the store page but leaves window.openFlag unchanged, so the dialog stays open
        // after the button is pressed.
        Application.OpenURL("market://details?id=com.obveza.catdays");
        MarketUpdateFlg = false;
    }

    public void NoButton()
    {
        window.openFlag = false;
        MarketUpdateFlg = false;
    }

    /// <summary>
    /// ダイアログ表示条件
    /// </summary>
    void DialogCheck()
    {
        // The texts are set even when the window does not open, and the language follows the saved
        // japanese setting.
        titleText.text = SaveData.Instance.japanese ? ServerAppTitle : ServerAppTitleEn;
        titleSubText.text = SaveData.Instance.japanese ? ServerAppMessage : ServerAppMessageEn;

        // 誘導するバージョンが入っていて、バージョンチェックがONでローカルのバージョンより誘導するバージョンのほうが大きい場合
        if (ServerAppShow == 1 && ServerAppVer.CompareVersion(Application.version) == 1 && ShowFlg == false)
        {
            // ShowFlg is static and never reset here, so once the window has opened it will not
            // reopen during this run, even after another DataSet call.
            window.openFlag = true;
            ShowFlg = true;
            MarketUpdateFlg = true;
            Debug.Log("更新あり");
        }
        else
        {
            Debug.Log("更新なし");
        }

        // 強制フラグが0のときは、閉じるボタンを有効化
        if (ServerAppForce == 0)
        {
            // Any force value other than 0 hides the close button.
            closeButton.gameObject.SetActive(true);
        }
        else
        {
            closeButton.gameObject.SetActive(false);
        }
    }
}
