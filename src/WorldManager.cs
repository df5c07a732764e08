/*
 * Static access to the current world's stage data, routed by worldMode; in Normal mode every
 * getter reads StageData. It also flags the device as a debug user when its id is in a list, and
 * then unlocks every puzzle and sets hearts to 1000.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldManager : MonoBehaviour 
{
	public enum Mode
	{
		Normal,
	};
	/// <summary>
	/// The same mode under the names the result and tutorial read.
	/// </summary>
	public static class WorldMode
	{
		public const Mode Core = Mode.Normal;
	}
	public static class WorldID
	{
		public const Mode Puzzle_History = Mode.Normal;
	}
	public static Mode prevWorldMode = Mode.Normal;
	public static Mode worldMode = Mode.Normal;

	public static int GetWorldNumber()
	{
		Mode mode = worldMode;

		if (mode == Mode.Normal)
			return StageData.worldNumber;

		return -1;
	}

	public static int GetStageNumber()
	{
		// When StageData.NotUpdateFlag is set, stage 1 is reported regardless of the stored stage.
		if (StageData.NotUpdateFlag)
			return 1;

		Mode mode = worldMode;
		if (mode == Mode.Normal)
		{
			return StageData.stageNumber;
		}

		return -1;
	}

	/// <summary>
	/// Same as GetStageNumber but never overridden by NotUpdateFlag.
	/// </summary>
	public static int GetStageNumberAsServer()
	{
		Mode mode = worldMode;
		if (mode == Mode.Normal)
		{
			return StageData.stageNumber;
		}

		return -1;
	}

	public static string[] GetStageData()
	{
		Mode mode = worldMode;

		if (mode == Mode.Normal)
		{
			return StageData.Data.ToArray();
		}

		return null;
	}

	public static string GetStageData(int stageIndex, StageData.DataOffset offset)
	{
		// Each stage occupies 17 consecutive entries in the flat data array, so stage index 2
		// (stage 3) with offset 3 reads entry 2 * 17 + 3 = 37.
		return GetStageData()[stageIndex * 17 + (int)offset];
	}

	public static void SetStageNumber(int stageNumber)
	{
		Mode mode = worldMode;

		if (mode == Mode.Normal)
		{ 
			StageData.stageNumber = stageNumber;
		}
	}

	public static int GetStageTotal()
	{
		Mode mode = worldMode;

		switch(mode)
		{
			case Mode.Normal: return StageData.stageTotal;
		}

		return -1;
	}

	private static readonly List<string> debugDeviceIdList = new List<string>();

	public static bool DebugUser = false;
	public static void InitDebugDevice()
	{
		// Reset first so a device that no longer matches clears an earlier debug flag.
		DebugUser = false;

		string deviceId = string.Empty;

		int N = debugDeviceIdList.Count;
		for (int i = 0; i < N; i++)
		{
			if (debugDeviceIdList[i] == deviceId)
			{
				DebugUser = true;
				break;
			}
		}

		if (DebugUser)
		{
			// セーブデータのパズル解放数を全部にする
			SaveData.Instance.puzzleList.Clear();
			// Rebuilt with one entry of 1 per stage, from 1 to stageTotal, e.g. 120 stages give
			// 120 entries.
			SaveData.Instance.puzzleList = new List<int>();
			for (int i = 1; i <= StageData.stageTotal; ++i)
			{
				SaveData.Instance.puzzleList.Add(1);
			}


			// ハートも補填
			SaveData.Instance.heart = 1000;

		}
	}

}
