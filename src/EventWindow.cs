/*
 * Ranking response types: rankingList holds the rows, and rank holds the player's own position.
 */
using JALNEDOR.Json;
using System.Collections.Generic;

/// <summary>
/// イベントランキング返却データ
/// </summary>
public class EventRankingJson : JsonBase
{
	public List<EventRankDto>	rankingList;
	public int					rank;
}

/// <summary>
/// イベントランキングデータ
/// </summary>
[System.Serializable]
public class EventRankDto
{
	public int user_id;
	public string name;
	public int cat_no;
	public int cat_size;
	public int cat_dress;
	public int point;

	public string GetName()
	{
		// A null or empty name falls back to the localized NoName text.
		if(string.IsNullOrEmpty(name))
		{
			return Localization.GetText("NoName");
		}

		return name;
	}
}
