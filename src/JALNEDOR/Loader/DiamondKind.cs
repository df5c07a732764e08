namespace JALNEDOR.Loader
{
    /// <summary>
    /// Item ids of BuyManager.Category.Diamond.
    /// </summary>
    public enum DiamondKind
    {
        Normal = 0,
    }
}
