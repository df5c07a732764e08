/*
 * Exit confirmation window that can also offer one server-supplied link. Open copies the saved
 * PlayerPrefs values into static fields, then splits the Japanese titles, English titles and URLs
 * on the ● character. It takes one random index for all three lists, so the lists must line up
 * entry by entry. The link button shows only when the saved use flag is 1, the three lists have
 * equal counts and the title is non-empty. The frame is 280 high with the button and 200 without
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title and url lists are read from PlayerPrefs on every Open; GeneralController writes the
/// server values there when they arrive.
/// </summary>
public class ExitDialog : MonoBehaviour
{
    /// <summary>
    /// Open returns at once while openFlag is true, and sets openFlag to true as its last step.
    /// </summary>
    [SerializeField] Window window;
    [SerializeField] Text buttonText;
    [SerializeField] GameObject urlButton;
    [SerializeField] RectTransform frame;


    //タイトルボタンテキスト
    public static string ServerButtonTitleString = string.Empty;
    public static string ServerButtonUrlString = string.Empty;
    public static string ServerButtonTitleStringEn = string.Empty;

    //サーバーから受け取ったボタンの表示するか用
    public static int ServerUrlButtonUse = 0;
    //次回起動用保存する用変数
    const string ServerUrlButtonUse2Save = "ServerUrlButtonUse2Save";
    /// <summary>
    /// Backed by PlayerPrefs, so the value survives restarts; the default of 0 keeps the link
    /// button hidden.
    /// </summary>
    public static int ServerUrlButtonUse2
    {
        get
        {
            return PlayerPrefs.GetInt(ServerUrlButtonUse2Save, 0);
        }
        set
        {
            PlayerPrefs.SetInt(ServerUrlButtonUse2Save, value);
        }
    }

    //タイトルボタンテキスト次回起動用保存する用変数
    const string ServerButtonTitleString2Save = "ServerButtonTitleString2Save";
    public static string ServerButtonTitleString2
    {
        get
        {
            return PlayerPrefs.GetString(ServerButtonTitleString2Save,string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(ServerButtonTitleString2Save,value);
        }
    }

    //en
    const string ServerButtonTitleStringEN2Save = "ServerButtonTitleStringEN2Save";
    public static string ServerButtonTitleStringEN2
    {
        get
        {
            return PlayerPrefs.GetString(ServerButtonTitleStringEN2Save,string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(ServerButtonTitleStringEN2Save,value);
        }
    }

    //タイトルボタンURL文字列次回起動用保存する用変数
    const string ServerButtonUrlString2Save = "ServerButtonUrlString2Save";
    /// <summary>
    /// Same ●-joined format as the two title lists; an unset value yields zero entries.
    /// </summary>
    public static string ServerButtonUrlString2
    {
        get
        {
            return PlayerPrefs.GetString(ServerButtonUrlString2Save,string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(ServerButtonUrlString2Save,value);
        }
    }

    public void Open()
    {
        if (window.openFlag)
        {
            return;
        }

        //初回起動対策
        Boolean initialCheck = false;

        //データはここから設定する
        ExitDialog.ServerUrlButtonUse = ServerUrlButtonUse2;
        // Until an entry is picked below, this holds the whole saved URL string rather than a
        // single entry.
        ExitDialog.ServerButtonUrlString = ServerButtonUrlString2;


        //文字対策
        char separator = '●';

        //文字列を配列分割する
        string[] ServerButtonTitleStringSplit = new string[0];
        string[] ServerButtonTitleStringEnSplit = new string[0];
        string[] ServerButtonUrlStringSplit = new string[0];

        //日本
        if (!string.IsNullOrEmpty (ServerButtonTitleString2)) {
            ServerButtonTitleStringSplit = ServerButtonTitleString2.Split (separator);
        }
        //en
        if (!string.IsNullOrEmpty (ServerButtonTitleStringEN2)) {
            ServerButtonTitleStringEnSplit = ServerButtonTitleStringEN2.Split (separator);
        }

        //url
        if (!string.IsNullOrEmpty (ServerButtonUrlString2)) {
            ServerButtonUrlStringSplit = ServerButtonUrlString2.Split (separator);
        }

        //要素数が違っていたらとりあえず何も出ないのでtrue
        if (ServerButtonTitleStringSplit.Length != ServerButtonTitleStringEnSplit.Length || ServerButtonTitleStringSplit.Length != ServerButtonUrlStringSplit.Length) {
            initialCheck = true;
        } else {
            // Example: titles A●B●C give Random.Range(0, 3), which returns 0, 1 or 2, and that
            // same index is read from the English titles and from the URLs.
            int num = UnityEngine.Random.Range (0, ServerButtonTitleStringSplit.Length);

            if (ServerButtonTitleStringSplit.Length > 0) {
                // Literal backslash-n text in the saved string becomes a real line break.
                ServerButtonTitleString = ServerButtonTitleStringSplit [num].Replace ("\\n", "\n");
                ServerButtonTitleStringEn = ServerButtonTitleStringEnSplit [num].Replace ("\\n", "\n");

                //URLに改行があるのでその対策のために書いてある
                ServerButtonUrlString = ServerButtonUrlStringSplit [num].Replace ("\\r\\n", string.Empty).Replace ("\r\n", string.Empty).Replace ("\\n", "\n");
            }
        }


        //文字列が入っていないかいたらとりあえず何も出ないのでtrue
        if (string.IsNullOrEmpty (ServerButtonTitleString)) {
            initialCheck = true;
        }

        this.buttonText.text = SaveData.Instance.japanese ? ServerButtonTitleString : ServerButtonTitleStringEn;

        if (ServerUrlButtonUse == 1 && !initialCheck)
        {
            urlButton.gameObject.SetActive (true);
            frame.sizeDelta = new Vector2(frame.sizeDelta.x,280);
        }
        else
        {
            urlButton.gameObject.SetActive (false);
            frame.sizeDelta = new Vector2(frame.sizeDelta.x,200);
        }
        window.openFlag = true;
    }

    public void UrlButtonOpen()
    {
        // Opens the URL chosen by the last Open; an empty value does nothing.
        if (!string.IsNullOrEmpty (ServerButtonUrlString)) {
            Application.OpenURL (ServerButtonUrlString);
        }
    }

    public void ClickExit()
    {
        Application.Quit();
    }
}
