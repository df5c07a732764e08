/// <summary>
/// Cat kinds by their master number (UserCatData.catNo).
/// </summary>
public static class UserCatDataType
{
    /// <summary>
    /// The cat every new save owns from the start.
    /// </summary>
    public const int Mongrel = 1;
}
