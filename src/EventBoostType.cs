/// <summary>
/// The event boost in use, as stored in TblUserEventDto.boost_type (1 to 5 are the boost kinds).
/// </summary>
public enum EventBoostType
{
    /// <summary>
    /// No boost.
    /// </summary>
    None = 0,
}
