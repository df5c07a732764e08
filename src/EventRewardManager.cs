/// <summary>
/// Event rewards: their kinds (MstEventRewardDto.type) and whether one was received
/// (TblUserEventDto.CheckReceiveInfo).
/// </summary>
public static class EventRewardManager
{
    /// <summary>
    /// The reward tab i of the event window shows type i + 1; stage rewards are type 3.
    /// </summary>
    public enum EventRewardType
    {
        /// <summary>
        /// Given when the event points reach value.
        /// </summary>
        Point = 1,

        /// <summary>
        /// Given for a final rank down to value.
        /// </summary>
        Ranking = 2,
    }

    /// <summary>
    /// The receive count of a reward.
    /// </summary>
    public enum ReceiveType
    {
        NotReceive = 0,
    }
}
