/// <summary>
/// What a cat is doing, as stored in UserCatData.mix.
/// </summary>
public static class MainGameMode
{
    /// <summary>
    /// Free: neither coupled nor being raised.
    /// </summary>
    public const int Win = 0;

    /// <summary>
    /// One of the two parents while a coupling runs.
    /// </summary>
    public const int Coupling = 1;

    /// <summary>
    /// A kitten from a coupling, being raised until its wait runs out.
    /// </summary>
    public const int Baby = 2;
}
