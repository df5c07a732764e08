/// <summary>
/// Item ids passed to BuyManager for categories that have no ids of their own.
/// </summary>
public static class ItemID
{
	public const int None = 0;
}
