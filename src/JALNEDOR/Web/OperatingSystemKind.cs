namespace JALNEDOR.Web
{
    /// <summary>
    /// The device's system, sent to the server as "os".
    /// </summary>
    public enum OperatingSystemKind
    {
        Android = 0,
    }
}
