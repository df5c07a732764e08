namespace JALNEDOR.Loader
{
    /// <summary>
    /// Item ids of BuyManager.Category.PadPoint.
    /// </summary>
    public enum PadPointKind
    {
        Coin = 0,
    }
}
