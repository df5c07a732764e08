/*
 * Plays background music and sound effects from a lazily created singleton that survives scene
 * loads. Music uses one looping source. Each registered effect gets its own child AudioSource
 * named after its clip, which is how duplicates are detected, while playback finds a source by its
 * clip's name. Mute and Volume keep their settings in PlayerPrefs and push each change to the live
 * sources. Their Initialize reapplies the stored values, and AddSe copies the current ones onto
 * new sources.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// サウンド管理クラス
/// </summary>
public class SoundManager : MonoBehaviour
{
	// オブジェクト参照用変数
	private static SoundManager _instance;

	[SerializeField]
	private List<AudioClip> bgmList;
	[SerializeField]
	private AudioSource _bgmSource;

	private Transform _seParent;
	private List<AudioSource> _seSources;

    public static class Mute
    {
        private const string BgmKey = "SoundManager.Mute.BgmKey";
        private const string SeKey = "SoundManager.Mute.SeKey";

        /// <summary>
        /// Assigning each property to itself runs the setter with the stored value, applying it to
        /// the live sources; with nothing stored, nothing is muted.
        /// </summary>
        public static void Initialize()
        {
            Bgm = Bgm;
            Se = Se;
        }

        public static bool Bgm
        {
            get { return PlayerPrefs.GetInt(BgmKey, 0) == 1; }
            set
            {
                SoundManager.BgmSource.mute = value;
                PlayerPrefs.SetInt(BgmKey, value ? 1 : 0);
            }
        }

        public static bool Se
        {
            get { return PlayerPrefs.GetInt(SeKey, 0) == 1; }
            set
            {
                for (int i = 0, iMax = SoundManager.SeSources.Count; i < iMax; i++)
                {
                    SoundManager.SeSources[i].mute = value;
                }
                PlayerPrefs.SetInt(SeKey, value ? 1 : 0);
				PlayerPrefs.Save();
            }
        }
    }

    public static class Volume
    {
        private const string BgmKey = "SoundManager.Volume.BgmKey";
        private const string SeKey = "SoundManager.Volume.SeKey";

        /// <summary>
        /// With nothing stored, both volumes read as 1, full volume.
        /// </summary>
        public static void Initialize()
        {
            Bgm = Bgm;
            Se = Se;
        }

        public static float Bgm
        {
            get { return PlayerPrefs.GetFloat(BgmKey, 1); }
            set
            {
                SoundManager.BgmSource.volume = value;
                PlayerPrefs.SetFloat(BgmKey, value);
				PlayerPrefs.Save();
            }
        }

        public static float Se
        {
            get { return PlayerPrefs.GetFloat(SeKey, 1); }
            set
            {
                for (int i = 0, iMax = SoundManager.SeSources.Count; i < iMax; i++)
                {
                    SoundManager.SeSources[i].volume = value;
                }
                PlayerPrefs.SetFloat(SeKey, value);
				PlayerPrefs.Save(); 
            }
        }
    }

    public static void Initialize()
    {
        SoundManager.Volume.Initialize();
        SoundManager.Mute.Initialize();        
    }

    void Awake ()
    {
        Initialize();
    }

    /// <summary>
    /// Returns the scene's SoundManager, or creates one with its own AudioListener; in play mode
    /// the object is kept across scene loads.
    /// </summary>
    private static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
                if (_instance == null)
                {
                    GameObject obj = new GameObject(typeof(SoundManager).Name);
                    _instance = obj.AddComponent<SoundManager>();
                    obj.AddComponent<AudioListener>();
                }
                if ( Application.isPlaying && _instance != null )
                {
                    DontDestroyOnLoad( _instance.gameObject );
                }
            }
            return _instance;
        }
    }

    private static GameObject CreateGameObject(string name, Transform parent = null )
    {
        var obj = new GameObject( name );
        if ( parent != null )
        {
            obj.transform.SetParent( parent );
        }
        return obj;
    }

    private static T CreateComponent<T>(string name, Transform parent = null ) where T : Component
    {
        var obj = CreateGameObject( name, parent );
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// BGM用リスト
    /// </summary>
    private static List<AudioClip> BgmList
    {
        get
        {
            if (Instance.bgmList == null)
            {
                Instance.bgmList = new List<AudioClip>();
            }
            return Instance.bgmList;
        }
    }

    /// <summary>
    /// BGMの追加.
    /// </summary>
    public static void AddBgm( AudioClip[] clips )
    {
		for (int i = 0, iMax = clips.Length; i < iMax; i++)
		{
			bool alreadyAdded = false;

			// Clips are matched by name, so a second clip with an existing name is ignored even if
			// it is a different asset.
			for (int j = 0, jMax = BgmList.Count; j < jMax; j++)
			{
				if (BgmList[j].name == clips[i].name)
				{
					alreadyAdded = true;

					break;
				}
			}

			if (alreadyAdded)
			{
				continue;
			}

			BgmList.Add(clips[i]);
		}
	}

    /// <summary>
    /// audioSourceキャッシュ用
    /// </summary>
    private static AudioSource BgmSource
    {
        get
        {
            // Created on first use as a looping child that does not play on awake, when none was
            // assigned in the inspector.
            if (Instance._bgmSource == null)
            {
                Instance._bgmSource = CreateComponent<AudioSource>( "Bgm", Instance.transform );
                Instance._bgmSource.loop = true;
                Instance._bgmSource.playOnAwake = false;
            }
            return Instance._bgmSource;
        }
    }

    /// <summary>
    /// SE 親.
    /// </summary>
    private static Transform SeParent
    {
        get
        {
            if (Instance._seParent == null)
            {
                Instance._seParent = CreateGameObject( "Se", Instance.transform).transform;
            }
            return Instance._seParent;
        }
    }
    private static List<AudioSource> SeSources
    {
        get
        {
            if (Instance._seSources == null)
            {
                Instance._seSources = new List<AudioSource>();
            }
            return Instance._seSources;
        }
    }

	/// <summary>
	/// SEの追加.
	/// </summary>
    public static void AddSe( AudioClip clip )
    {
		// 追加済みか確認.
		for (int i = 0, iMax = SeSources.Count; i < iMax; i++)
		{
			// The source's object name is the clip name set below, so a second clip with the same
			// name is not registered.
			if (SeSources[i].name == clip.name)
			{
				return;
			}
		}

		var result = new GameObject(clip.name);
        result.transform.SetParent(SeParent.transform, false);

        SeSources.Add( result.AddComponent<AudioSource>() );
        SeSources[SeSources.Count - 1].clip = clip;
        SeSources[SeSources.Count - 1].playOnAwake = false;
        SeSources[SeSources.Count - 1].loop = false;
        // New sources take the current mute and volume, so effects loaded after a settings change
        // still match it.
        SeSources[SeSources.Count - 1].mute = Mute.Se;
        SeSources[SeSources.Count - 1].volume = Volume.Se;
    }

	/// <summary>
	/// BGM 再生
	/// </summary>
    public static void PlayBgm(string name)
    {
        // Does nothing when the source already holds a clip with this name, whether or not it is
        // playing; an unknown name leaves the current music unchanged.
        if (BgmSource.clip != null && BgmSource.clip.name == name)
        {
            return;
        }

        for ( var i = 0; i < BgmList.Count; i++ )
        {
            if ( BgmList[i].name == name )
            {
                BgmSource.Stop();
                BgmSource.clip = BgmList[i];
                BgmSource.Play();
                break;
            }
        }
    }

	/// <summary>
	/// SE 再生.
	/// 同じ名前の音が登録できる環境にされているので、複数のSEが再生可能な状態にはなっている.
	/// 音の名前がかぶっている場合はいつも最初のほうの音が再生される.
	/// </summary>
    public static void PlaySe(string name, bool checkIsPlay = false)
    {
		for ( var i = 0; i < SeSources.Count; i++ )
		{
			if (SeSources[i].clip.name == name)
			{
                // With checkIsPlay, a source that is still playing is passed over and the next
                // source with the same clip name is tried; PlayOneShot lets plays overlap on one
                // source.
                if (!checkIsPlay || !SeSources[i].isPlaying)
                {
                    SeSources[i].PlayOneShot(SeSources[i].clip);
                    break;
                }
			}
		}
    }

	/// <summary>
	/// SE 再生ピッチとディレイ指定版.
	/// </summary>
	public static void PlaySe(string name, float pitch, float delay)
	{
		for ( var i = 0; i < SeSources.Count; i++ )
		{
			if (SeSources[i].clip.name == name)
			{
				// The pitch stays set on the source, so later plays of this effect use it too.
				SeSources[i].pitch = pitch;
				SeSources[i].PlayDelayed(delay);
				break;
			}
		}
	}

    public static void StopBgm()
    {
        BgmSource.Stop();
    }

    public static void StopSe()
    {
        for ( var i = 0; i < SeSources.Count; i++ )
        {
            SeSources[i].Stop();
        }
    }

	public static void StopSe(string name)
	{
		for ( var i = 0; i < SeSources.Count; i++ )
		{
			// Only the first source with this clip name is stopped.
			if (SeSources[i].clip.name == name)
			{
                SeSources[i].Stop();
                break;
			}
		}
	}
}
