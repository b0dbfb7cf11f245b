// Stand-in for the Umeng analytics SDK for Unity: nothing is sent anywhere; each call is recorded in Analytics.sent and printed.
using System;
using System.Collections.Generic;

namespace Umeng
{
    public class Analytics
    {
        // Stand-in only: every call received, oldest first, as "Method argument, argument".
        public static readonly List<string> sent = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("StartWithAppKeyAndChannelId " + appKey + ", " + channelId);
        }

        public static void SetLogEnabled(bool value) { Record("SetLogEnabled " + value); }

        protected static void Record(string call)
        {
            sent.Add(call);
            if (UnityEngine.Debug.printToConsole) Console.Out.WriteLine("Umeng: " + call);
        }
    }

    /// The game-analytics calls.
    public class GA : Analytics
    {
        public static void StartLevel(string level) { Record("StartLevel " + level); }

        public static void FinishLevel(string level) { Record("FinishLevel " + level); }
    }
}
