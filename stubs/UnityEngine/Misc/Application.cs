// Stands in for UnityEngine.Application (and SystemLanguage): facts about the running app, OpenURL and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Host setting: the folder behind persistentDataPath.</summary>
        public static string DataFolder = Path.GetFullPath("player-data");

        /// <summary>Host setting: the language the device reports.</summary>
        public static SystemLanguage Language = SystemLanguage.Japanese;

        /// <summary>The data folder; created when missing, as it always exists on a device.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(DataFolder);
                return DataFolder;
            }
        }

        public static SystemLanguage systemLanguage => Language;
        /// <summary>
        /// These are fixed here; Unity takes them from the player settings.
        /// </summary>
        public static string version => "1.0.0";
        public static string productName => "Game";
        public static string identifier => "com.example.game";

        [Obsolete("bundleIdentifier has been replaced by identifier")]
        public static string bundleIdentifier => identifier;

        public static bool isPlaying => true;

        public static void OpenURL(string url)
        {
            // The URL is only reported to the host output here; Unity opens it.
            Engine.Output?.Invoke("OpenURL: " + url);
        }

        public static void Quit()
        {
            Engine.Output?.Invoke("Quit");
            Engine.Quit();
        }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }
}
