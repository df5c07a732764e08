namespace JALNEDOR.Loader
{
    /// <summary>
    /// Reward ids sent to Event/ReceiveRankingReward besides those of the event's reward master.
    /// </summary>
    public enum EventMasterId
    {
        /// <summary>
        /// No ranking bracket holds the user's rank: the reward is closed with nothing given.
        /// </summary>
        NotRanking = 0,
    }
}
