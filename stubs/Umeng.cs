// Stand-in for the analytics service (namespace Umeng): nothing is sent anywhere; while logging is
// on, each call is written to the log with its values.
using System.Collections.Generic;
using System.Linq;

namespace Umeng
{
    public static class Analytics
    {
        internal static bool logEnabled;

        internal static void Write(string call)
        {
            if (logEnabled)
            {
                UnityEngine.Debug.Log("Umeng " + call);
            }
        }

        public static void Start() => Write("Start");

        public static void SetLogEnabled(bool value)
        {
            logEnabled = value;
            Write($"SetLogEnabled {value}");
        }

        public static void Event(string eventId) => Write($"Event {eventId}");

        public static void Event(string eventId, Dictionary<string, string> attributes) =>
            Write($"Event {eventId} {string.Join(",", attributes.Select(kv => kv.Key + "=" + kv.Value))}");

        public static void Event(string eventId, Dictionary<string, string> attributes, int value) =>
            Write($"Event {eventId} {string.Join(",", attributes.Select(kv => kv.Key + "=" + kv.Value))} value={value}");
    }

    public static class GA
    {
        public static void ProfileSignIn(string userId, string provider) => Analytics.Write($"ProfileSignIn {userId} {provider}");

        public static void ProfileSignOff() => Analytics.Write("ProfileSignOff");
    }
}
