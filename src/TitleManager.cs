/*
 * Title screen: opens the exit dialog on Escape, opens a Twitter page chosen by the language
 * setting from PlayerPrefs, and can wipe all saved preferences and quit.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour
{
    [SerializeField]ExitDialog exitDialog;

    private const string DefaultTwitterURL = "https://twitter.com/example_app";

    public const string TwitterURLJpKey = "TitleManager.TwitterURLJpKey";
    public const string TwitterURLEnKey = "TitleManager.TwitterURLEnKey";







    public void NextScene()
    {
        SceneChange.Curtain("House", true);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is checked every frame; repeated presses do nothing while the exit window
            // stays flagged open.
            exitDialog.Open();
        }
    }

    public static string TwitterURLJp
    {
        get 
        {
            // Returns the built-in default address until a value is saved under the key.
            return PlayerPrefs.GetString (TwitterURLJpKey,DefaultTwitterURL);
        }
        set
        {
            PlayerPrefs.SetString (TwitterURLJpKey,value);
        }
    }

    public static string TwitterURLEn
    {
        get 
        {
            return PlayerPrefs.GetString (TwitterURLEnKey,DefaultTwitterURL);
        }
        set
        {
            PlayerPrefs.SetString (TwitterURLEnKey,value);
        }
    }

    public void ClickTwitterIcon()
    {
        //言語設定
        bool isJapan = SaveData.Instance.japanese;
        Application.OpenURL (isJapan ? TwitterURLJp : TwitterURLEn);
    }

    public void ClickDelete()
    {
        // DeleteAll also removes the ExitDialog link settings and the Twitter URLs stored by this
        // class.
        PlayerPrefs.DeleteAll ();
        MainManager.User.GenerateId = null; // メモリ上の generate_id をクリアして、generate_id の再生成を走らせる
        Application.Quit();
    }
}
