/// <summary>
/// History server codes sent as item_category to InsertHstItem for uses that are not purchases of a
/// BuyManager.Category, numbered apart from those.
/// </summary>
public static class HST
{
	public enum OpelHistoryServer
	{
		PuzzleContinue	= 2000,
		PuzzleHammer,
		PuzzleColorHammer,
		PuzzleShuffle,
	}
}
