namespace JALNEDOR.Json
{
    /// <summary>
    /// 通信の状態
    /// </summary>
    public enum JsonConnectionStatus
    {
        /// <summary>
        /// Connecting is 0, so a default value reads as still connecting.
        /// </summary>
        Connecting,
        Success,
        Failure,
        TimeOut,
        WWWError,
        JsonLack,
        JsonDeserializationFailure,
    }
}
