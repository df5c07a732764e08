using System.IO;
using UnityEngine;

namespace JALNEDOR
{
    public static class FileExtensions
    {
        private static string _basePath = string.Empty;
        public static string BasePath
        {
            get
            {
                if (string.IsNullOrEmpty(_basePath))
                {
                    string packageName = null;
#if UNITY_5_6_OR_NEWER
                    packageName = Application.identifier;
#else
				packageName = Application.bundleIdentifier;
#endif

#if (UNITY_IPHONE || UNITY_ANDROID) && !UNITY_EDITOR
#if UNITY_ANDROID
				using (AndroidJavaClass jclass = new AndroidJavaClass("android.os.Environment"))
				{
					using (AndroidJavaObject jobject = jclass.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
					{
						_basePath = jobject.Call<string>("getPath");
					}
				}
				if (string.IsNullOrEmpty(_basePath) == true) { _basePath = Application.persistentDataPath; }
                else { _basePath += "/" + Application.companyName + "/" + packageName; }
#else
				_basePath = Application.persistentDataPath;
#endif
#else
                    _basePath = Application.persistentDataPath;
#endif
                }
                return _basePath;
            }
        }

        public static FileStream CreateFile(string path)
        {
            return CreateFile(path, true);
        }

        public static FileStream CreateFile(string path, bool force)
        {
            if (string.IsNullOrEmpty(path) == true) { return null; }

            System.Action<string, string, System.Exception> errorLog = (_title, _path, _exception) => {
                Debug.Log(_title + "\n" +
                    "Path : " + _path + "\n" +
                    "Exception : " + _exception + "\n" +
                    "パーミッションを許可していない可能性があります\n" +
                    "OtherSettingsのWriteAccessがExternal(SDCard)になっていない可能性があります");
            };

            // フォルダ作成
            string directory = Path.GetDirectoryName(path);
            if (Directory.Exists(directory) == false)
            {
                try { Directory.CreateDirectory(directory); }
                catch (System.Exception exception)
                {
                    errorLog("フォルダ作成失敗", directory, exception);
                    return null;
                }
            }

            FileStream stream = null;
            System.Func<FileStream> create = () => {
                try { return File.Create(path); }
                catch (System.Exception exception)
                {
                    errorLog("ファイル作成失敗", path, exception);
                    return null;
                }
            };

            if (File.Exists(path) == true)
            {
                // ファイルが存在したら
                if (force == true)
                {
                    // 強制の場合は古いものを削除してから作成
                    bool delete = false;
                    try
                    {
                        File.Delete(path);
                        delete = true;
                    }
                    catch (System.Exception exception)
                    {
                        // 削除出来なかった
                        errorLog("ファイル削除失敗", path, exception);
                    }
                    if (delete == true) { stream = create(); }
                }
                else
                {
                    // ファイルが存在する場合はそのまま
                    try
                    {
                        stream = File.Open(path, FileMode.Open);
                    }
                    catch
                    {
                        Debug.Log("ファイルオープン");
                    }
                }
            }
            else
            {
                // ファイルが存在しない場合はそのまま作成
                stream = create();
            }
            return stream;
        }

        public static void WriteTextFile(string path, string text)
        {
            if (text == null) { text = string.Empty; }

            // ファイルパスを作成
            string filePath = FileExtensions.BasePath + "/" + path;
            if (filePath.Contains(".txt") == false) { filePath += ".txt"; }
            Debug.Log("FileExtensions.WriteTextFile(string path, string text) Path : " + filePath);

            // ファイルが無ければ作る
            FileStream stream = CreateFile(filePath);
            if (stream != null)
            {
                stream.Close();
                using (StreamWriter writer = new StreamWriter(filePath, false))
                {
                    for (int index = 0, length = text.Length; index < length; index++) { writer.Write(text[index]); }
                    writer.Close();
                }
            }
        }

        public static string ReadTextFile(string path)
        {
            // ファイルパスを作成
            string filePath = FileExtensions.BasePath + "/" + path;
            if (filePath.Contains(".txt") == false) { filePath += ".txt"; }
            Debug.Log("FileExtensions.ReadTextFile(string path) Path : " + filePath);

            // ファイルの有無を確認して読み込み
            if (File.Exists(filePath) == true)
            {
                string text = string.Empty;
                using (StreamReader reader = new StreamReader(filePath))
                {
                    text = reader.ReadToEnd();
                    reader.Close();
                }
                Debug.Log(text);
                return text;
            }
            else { return string.Empty; }
        }
    }
}
