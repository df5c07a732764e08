/*
 * Builds a key-to-translations table from server rows and returns the text for the current
 * language, falling back to the key itself with a warning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalizationSrv
{
	private static List<Localization.KeyValue> _data = null;

	public static void Load(SrvData data)
	{
		if (data == null ||
			data.dataList == null)
		{
			return;
		}

		LocalizationSrv._data = new List<Localization.KeyValue>();
		var list = data.dataList;

		for (int i = 0, iMax = list.Count; i < iMax; i++)
		{
			// Field 0 is the key and the rest are per-language values; rows with only a key are
			// skipped, and literal backslash-n sequences become line breaks.
			var splitData = list[i].GetSplitData();

			if (splitData == null ||
				splitData.Length <= 1 ||
				string.IsNullOrEmpty(splitData[0]))
			{
				continue;
			}

			var datas = new List<string> (splitData);
			datas.RemoveAt(0);

			// 改行対応.
			for (int j = 0, jMax = datas.Count; j < jMax; j++)
			{
				datas[j] = datas[j].Replace("\\n", "\n");
			}

			LocalizationSrv._data.Add(new Localization.KeyValue(splitData[0], datas));
		}
	}

	/// <summary>
	/// サーバーから読み込んだLocalizationデータを取得して、Instance.languageの言語でセットする.
	/// </summary>
	public static string GetText(string key)
	{
		var keyValue = Localization.GetKeyValue(key, LocalizationSrv._data);
		if (keyValue != null)
		{
			return keyValue.values[Localization.Instance.GetLanguageIndex()];
		}

		Debug.LogWarning("Localization Srv UndefinedKey : " + key);
		return key;
	}
}
