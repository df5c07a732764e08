// Stands in for the AppsFlyer attribution SDK: keeps what the game tells it and sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
    /// <summary>
    /// One event handed to trackRichEvent.
    /// </summary>
    public class TrackedEvent
    {
        public string eventName;
        public Dictionary<string, string> eventValues;
    }

    public static string DevKey { get; private set; }

    public static string CustomerUserId { get; private set; }

    public static string AppId { get; private set; }

    public static string CurrencyCode { get; private set; }

    /// <summary>
    /// The name of the scene object init was told to report back to.
    /// </summary>
    public static string CallbackObjectName { get; private set; }

    public static bool Initialized { get; private set; }

    public static readonly List<TrackedEvent> Events = new List<TrackedEvent>();

    public static void setAppsFlyerKey(string key)
    {
        DevKey = key;
    }

    public static void setCustomerUserID(string id)
    {
        CustomerUserId = id;
    }

    public static void setAppID(string appleAppId)
    {
        AppId = appleAppId;
    }

    public static void init(string devKey, string callbackObject)
    {
        DevKey = devKey;
        CallbackObjectName = callbackObject;
        Initialized = true;
    }

    public static void setCurrencyCode(string currencyCode)
    {
        CurrencyCode = currencyCode;
    }

    /// <summary>
    /// Records the event with a copy of its values.
    /// </summary>
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add(new TrackedEvent
        {
            eventName = eventName,
            eventValues = eventValues == null ? null : new Dictionary<string, string>(eventValues)
        });
    }
}
