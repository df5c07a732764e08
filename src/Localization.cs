/*
 * Serves translated strings from a single ScriptableObject asset and keeps registered UGUI Text
 * components showing the text for the current language. Each KeyValue row holds one key and a list
 * of strings whose positions line up with the _languages array, so a language name is turned into
 * an index and that index picks the column. Texts registered through SetLocalizationText are
 * remembered in a list. Calling Initialize with a language stores it and rewrites every remembered
 * Text. GetText and GetLanguageText use the same index for callers that need a plain string rather
 * than a component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Localization : ScriptableObject
{
	/// <summary>
	/// Pairs a lookup key with the Text it drives; the Set overloads resolve the key against the
	/// data list and write the result into the component.
	/// </summary>
	[System.Serializable]
	private class KeyAndUGUIText
	{
		[SerializeField]
		public string key;
		[SerializeField]
		public Text text;

		public KeyAndUGUIText(string key, Text text)
		{
			this.key = key;
			this.text = text;
		}

		public void Set(List<KeyValue> data, int use, string[] language)
		{
			Set(data, use, key, language);
		}

		/// <summary>
		/// A null or empty language array returns here and leaves the Text untouched, whereas a
		/// missing key goes on and clears it.
		/// </summary>
		public void Set(List<KeyValue> data, int use, string key, string[] language)
		{
			if (language == null || language.Length == 0)
			{
				return;
			}

			Set(data, use, key);
		}

		public void Set(List<KeyValue> data, int language)
		{
			Set(data, language, key);
		}

		public void Set(List<KeyValue> data, int language, string key)
		{
			if (data == null)
			{
				return;
			}

			this.key = key;
			KeyValue kv = Localization.GetKeyValue(this.key, data);
			// A missing key, missing values or too few columns writes an empty string, e.g. a row
			// with two values and language index 2 blanks the Text.
			if (kv == null || kv.values == null || kv.values.Count <= language)
            {
                Set(string.Empty);
				return;
            }
            Set(kv.values[language]);
        }
        /// <summary>
        /// Returns false only when no Text is attached, so nothing is written.
        /// </summary>
        public bool Set(string text)
		{
            if (this.text == null)
            {
                return false;
            }

            this.text.text = text;
            return true;
        }
	}

	/// <summary>
	/// Built lazily on first access from the Localization asset under Resources; Instantiate works
	/// on a copy, so runtime changes to the language or the registered list stay off the loaded
	/// asset.
	/// </summary>
	private static Localization _instance = null;
    public static Localization Instance
    {
        get
        {
            if (_instance == null)
            {
                Localization tmp = Resources.Load<Localization>(LocalizationPath);
                _instance = Instantiate(tmp);
            }
            return _instance;
        }
    }
    private const string LocalizationPath = "Localization";

    public int GetLanguageIndex()
    {
        return GetLanguageIndex(_mainLanguage);
    }

    /// <summary>
    /// Linear search over the language names; e.g. with {"Japanese","English"}, "English" gives 1,
    /// and an unknown name falls back to 0, the first column.
    /// </summary>
    public static int GetLanguageIndex(string mainLanguage)
    {
        for (int i = 0, max = Instance._languages.Length; i < max; i++)
        {
            if (Instance._languages[i] == mainLanguage)
            {
                return i;
            }
        }
        return 0;
    }

    public static string[] Languages { get { return Instance._languages; } }
    public static string[] Keys { get { return Instance._keys; } }
    public static List<KeyValue> Data { get { return Instance._data; } }

    [SerializeField]
    private string[] _languages;
    [SerializeField]
    private string[] _keys;
    [SerializeField]
    private List<KeyValue> _data;

	/// <summary>
	/// Column separator used by GetLanguageText to split a joined string.
	/// </summary>
	[SerializeField]
    private char _split = '\t';
    [SerializeField]
    private string _mainLanguage = "Japanese";

    /// <summary>
    /// UGUIのTextリスト
    /// </summary>
	private List<KeyAndUGUIText> _keyAndUGUITextList = new List<KeyAndUGUIText>();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="language"> 使用言語(例:Japanese) </param>
	public static bool Initialize(string language)
	{
		return Instance._Initialize(language);
	}
	public bool _Initialize()
	{
		return _Initialize(_mainLanguage);
	}
	/// <summary>
	/// Null entries are dropped back to front so RemoveAt does not shift indices still to be
	/// visited; each remaining Text is then rewritten for the new language.
	/// </summary>
	public bool _Initialize(string language)
	{
		_mainLanguage = language;

		if ( _keyAndUGUITextList == null )
		{
			_keyAndUGUITextList = new List<KeyAndUGUIText>();
		}

		// リストをチェック
		for ( int i = _keyAndUGUITextList.Count - 1; i >= 0; i -- )
		{
			if ( _keyAndUGUITextList[i] == null )
			{
				_keyAndUGUITextList.RemoveAt( i );
			}
		}

		// UGUI Textをローカライズ対象に依存しUGUI Textを書き換え
		for ( int i = 0, max = _keyAndUGUITextList.Count; i < max; i ++ )
		{
			_keyAndUGUITextList[i].Set( _data, GetLanguageIndex(), _languages );
		}

		return true;
	}

	/// <summary>
	/// UGUI Textを翻訳対象に連動させる
	/// </summary>
	/// <param name="key"> 翻訳対象キー </param>
	/// <param name="text"> UGUI Text </param>
	public static void SetLocalizationText(string key, ref Text text)
	{
		Instance._SetLocalizationText(key, ref text);
	}
	public void _SetLocalizationText(string key, ref Text text)
	{
		_SetLocalizationText(key, ref text, _mainLanguage);
	}
	public static void SetLocalizationText(string key, ref Text text, string language)
	{
		Instance._SetLocalizationText(key, ref text, language);
	}
	public void _SetLocalizationText(string key, ref Text text, string language)
	{
		// A null Text or empty key registers nothing and changes nothing.
		if ( text == null || string.IsNullOrEmpty( key ) || _keyAndUGUITextList == null )
		{
			return;
		}

		// リストに追加
		KeyAndUGUIText keyAndUGUIText = SetKeyAndUGUIText( key, ref text );
		keyAndUGUIText.Set( _data, GetLanguageIndex(language), _languages );
	}
	// 新規ならリストに追加、既に登録されていたらKeyを更新して返す、登録されているがテキストが存在しない場合削除する
	private KeyAndUGUIText SetKeyAndUGUIText( string key, ref Text text )
	{
		KeyAndUGUIText keyAndUGUIText = null;
		// Walks back to front so removals are safe; entries whose Text was destroyed compare equal
		// to null through Unity's Object equality and are pruned on the way. A Text that is
		// already registered keeps its entry and only takes the new key.
		for ( int i = _keyAndUGUITextList.Count - 1; i >= 0; i -- )
		{
			bool isDestroy = ( _keyAndUGUITextList[i].text as Object == null )? true: _keyAndUGUITextList[i].text == null;
			if ( isDestroy )
			{
				_keyAndUGUITextList.RemoveAt( i );
				continue;
			}
			if ( _keyAndUGUITextList[i].text == text )
			{
				_keyAndUGUITextList[i].key = key;
				return _keyAndUGUITextList[i];
			}
		}
		if ( keyAndUGUIText == null )
		{
			keyAndUGUIText = new KeyAndUGUIText( key, text );
			_keyAndUGUITextList.Add( keyAndUGUIText );
		}
		return keyAndUGUIText;
	}

	/// <summary>
	/// Keyが一致するValueを返却
	/// </summary>
	public static string GetText(string key)
	{
		return Instance._GetText(key);
	}
	private string _GetText(string key)
	{
		KeyValue keyValue = GetKeyValue(key, Instance._data);
		if (keyValue != null)
		{
			return keyValue.values[GetLanguageIndex()];
		}
		// An unknown key logs a warning and returns the key itself, so the gap shows on screen
		// instead of blank text.
		Debug.LogWarning("Localization UndefinedKey : " + key);
		return key;
	}

	/// <summary>
	/// キーが一致するキーバリューを返却
	/// </summary>
	public static KeyValue GetKeyValue(string key, List<KeyValue> data)
	{
		if (data == null)
		{
			return null;
		}
		for (int i = 0, max = data.Count; i < max; i++)
		{
			if (data[i].key == key)
			{
				return data[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 言語文字列を指定し該当する文字列を返す
	/// </summary>
	public static string GetLanguageText(string text)
	{
		return Instance._GetLanguageText(text);
	}
	/// <summary>
	/// Picks one column out of a separator-joined string, e.g. "A\tB" with main language index 1
	/// returns "B"; an index past the last column returns an empty string.
	/// </summary>
	public string _GetLanguageText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		int language = GetLanguageIndex(_mainLanguage);
		string[] array = text.Split(_split);
		if (array == null
			|| array.Length <= language)
		{
			return string.Empty;
		}
		return array[language];
	}

	/// <summary>
	/// ローカライズテキストの格納用キーバリュークラス
	/// </summary>
	[System.Serializable]
	public class KeyValue
	{
		[SerializeField]
		public string key;
		[SerializeField]
		public List<string> values;
		public KeyValue(string key, List<string> value)
		{
			this.key = key;
			values = value;
		}
	}
}
