// Stand-in for the Mixpanel analytics client for Unity: nothing is sent anywhere; each event is recorded in Mixpanel.sent, with the super properties of the moment, and printed.
using System;
using System.Collections.Generic;
using System.Linq;

public static class Mixpanel
{
    public static string Token;
    public static string APIKey;
    public static string DistinctID;

    /// <summary>Properties sent with every event.</summary>
    public static Dictionary<string, object> SuperProperties = new Dictionary<string, object>();

    public class Event
    {
        public string name;
        public string distinctID;
        public Dictionary<string, object> properties;
    }

    // Stand-in only: every event received, oldest first.
    public static readonly List<Event> sent = new List<Event>();

    public static void SendEvent(string eventName)
    {
        SendEvent(eventName, null);
    }

    public static void SendEvent(string eventName, IDictionary<string, object> properties)
    {
        Dictionary<string, object> all = new Dictionary<string, object>(SuperProperties);
        if (properties != null)
        {
            foreach (KeyValuePair<string, object> p in properties) all[p.Key] = p.Value;
        }
        sent.Add(new Event { name = eventName, distinctID = DistinctID, properties = all });
        if (UnityEngine.Debug.printToConsole)
        {
            Console.Out.WriteLine("Mixpanel: " + eventName + " {" + string.Join(", ", all.Select(p => p.Key + ": " + p.Value)) + "}");
        }
    }
}
