/// <summary>
/// The roulette. The House ignores the back key while its wheel turns; no roulette is in this
/// build, so the wheel never turns.
/// </summary>
public static class RouletteManager
{
    public static bool AnimationNow = false;
}
