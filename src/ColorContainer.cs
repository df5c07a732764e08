/*
 * Holds named colour sets from an asset bundle and looks colours up by full name;
 * AssetLoadManager's loader installs the instance through Initialize.
 */
using UnityEngine;
using System;

public class ColorContainer : ScriptableObject
{
	[SerializeField] ColorContent[] data;
	public ColorContent[] Data
	{
		get
		{
			return this.data;
		}
	}

	[Serializable]
	public class ColorContent
	{
		public string name;
		public ColorData[] data;
	}

	[Serializable]
	public class ColorData
	{
		public string extension;
		public Color color = Color.white;
	}

	private static ColorContainer Instance = null;
	public static void Initialize(ColorContainer instance)
	{
		Instance = instance;
	}

	public static Color GetColor(string name)
	{
		if (Instance == null)
		{
			return Color.white;
		}

		var data = Instance.Data;
		for (int i = 0, iMax = data.Length; i < iMax; i++)
		{
			if (name.StartsWith(data[i].name))
			{
				for (int j = 0, jMax = data[i].data.Length; j < jMax; j++)
				{
					// A name matches as entry name plus extension, for example btn with _red
					// matches btn_red; with no instance or no match the result is white.
					if (data[i].name + data[i].data[j].extension == name)
					{
						return data[i].data[j].color;
					}
				}
			}
		}

		return Color.white;
	}
}
