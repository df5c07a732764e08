using System.Collections.Generic;

/// <summary>
/// The puzzle stages: master category 8 (one row per stage, id = stage number) flattened into Data,
/// DataSize strings per stage, and the stage being played.
/// </summary>
public static class StageData
{
	/// <summary>
	/// Strings per stage in Data (WorldManager.GetStageData reads (stage - 1) * 17 + offset).
	/// </summary>
	private const int DataSize = 17;

	public static int worldNumber = 1;
	public static int stageNumber = 1;
	public static int stageTotal = 0;

	/// <summary>
	/// Play without progress: the stage reads as 1 and results are not recorded.
	/// </summary>
	public static bool NotUpdateFlag = false;

	/// <summary>
	/// Stage n fills Data[(n - 1) * DataSize] to Data[n * DataSize - 1].
	/// </summary>
	public static List<string> Data = new List<string>();

	/// <summary>
	/// The fields of a stage's row, in order. ClearClorTotal starts the colour goals, one field per
	/// colour (five); the block map and plate map hold rows split by '/', a map cell is "type" or
	/// "type-colour" (colour from 1; none is random) split by ',', a plate row one digit (the plate's
	/// life) per cell, a map cell's third part a clover, a lock or a black hole on it; Goals is
	/// "enemies,flowers,clovers,ribbons"; Doors the doors, split by '/'.
	/// </summary>
	public enum DataOffset
	{
		TouchTotal,
		ScoreTotal,
		Star1,
		Star2,
		TimeTotal,
		ClearClorTotal,
		BlockColorTotal = ClearClorTotal + 5,
		BlockTotalX,
		BlockTotalY,
		BlockMap,
		PlateMap,
		Goals,
		Doors,
	}

	/// <summary>
	/// Rebuilds Data from the rows, DataSize fields a stage: missing fields (and stage numbers with
	/// no row) are empty strings, fields past DataSize are dropped. stageTotal is the highest stage
	/// number.
	/// </summary>
	public static void Load(SrvData data)
	{
		if (data == null ||
			data.dataList == null)
		{
			return;
		}

		int total = 0;
		for (int i = 0, iMax = data.dataList.Count; i < iMax; i++)
		{
			if (data.dataList[i].id > total)
			{
				total = data.dataList[i].id;
			}
		}

		var stageData = new List<string>(new string[total * DataSize]);
		for (int i = 0, iMax = stageData.Count; i < iMax; i++)
		{
			stageData[i] = string.Empty;
		}

		for (int i = 0, iMax = data.dataList.Count; i < iMax; i++)
		{
			int stage = data.dataList[i].id;
			if (stage <= 0)
			{
				continue;
			}

			var splitData = data.dataList[i].GetSplitData();
			for (int j = 0, jMax = System.Math.Min(splitData.Length, DataSize); j < jMax; j++)
			{
				stageData[(stage - 1) * DataSize + j] = splitData[j];
			}
		}

		Data = stageData;
		stageTotal = total;
	}
}
