/// <summary>
/// Contest result, stored as the contest's rank digit: the number of stars lit (0 = no rank yet).
/// </summary>
public enum Rank
{
    Participation = 0,
    Bronze = 1,
    Silver = 2,
    Gold = 3,
}
