using System;
using UnityEngine;
using JALNEDOR;
using JALNEDOR.Json;

/// <summary>
/// Kept from the boot scene on: starts the user's registration or login, and holds the rewarded
/// video and the Twitter client that the scenes use.
/// </summary>
public class MainManager : MonoBehaviour
{
    private static User user = null;

    public static User User
    {
        get
        {
            if (user == null)
            {
                user = new User();
            }
            return user;
        }
    }

    public static MainManager Instance { get; private set; }

    [SerializeField]
    private AdVideo adVideo = null;

    public TwitterController twitterController = null;

    void Awake()
    {
        // Every scene may hold one; the first one stays for the whole run.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        twitterController = new TwitterController();
    }

    void Start()
    {
        if (Instance != this)
        {
            return;
        }
        // A new install registers and gets its generate_id from the server; then the referrer is reported
        // and the general settings are loaded, before Title reads them.
        Action<UserJson> loggedIn = (json) =>
        {
            new Referrer().SendReferrerTypeUser(json.user.generateId);
            GeneralController.Load();
        };
        if (string.IsNullOrEmpty(User.GenerateId))
        {
            User.Register(loggedIn);
        }
        else
        {
            User.Login(loggedIn);
        }
    }

    /// <summary>
    /// The app leaves: everything is saved, with the time it left (LogoutDateTime), and sent to the server.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause && Instance == this && SaveData.Instance != null)
        {
            SaveData.Instance.SaveAllData();
        }
    }

    /// <summary>
    /// Starts loading a video when none is loading; true when one is ready to show.
    /// </summary>
    public bool VideoReadey()
    {
        if (!adVideo.load)
        {
            adVideo.LoadAd();
        }
        return adVideo.adReady;
    }

    public void ShowVideo(Action reward)
    {
        adVideo.ShowAd(reward);
    }

    public void TweetImage(string text, byte[] image, Action success, Action failure)
    {
        twitterController.TweetImage(text, image, success, failure);
    }

    public void SendShareHst(int category, int count, int shareType, bool reward)
    {
        new JsonController<JsonBase>(Url.History("InsertHstShare"), (r) => { }, null,
            "generate_id", User.GenerateId,
            "category", category,
            "count", count,
            "share_type", shareType,
            "reward", reward ? 1 : 0);
    }
}
