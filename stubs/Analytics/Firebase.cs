// Stand-in for the Firebase Unity SDK's Analytics and Crashlytics calls that the game's AnalyticsManager makes: nothing
// is sent anywhere; each call is written to the console as one line ("[FirebaseAnalytics] event name k=v ...",
// "[Crashlytics] exception Type: message", "[Crashlytics] log ...", "[Crashlytics] key k=v").
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string m_Text;

        public Parameter(string parameterName, string parameterValue) { m_Text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, long parameterValue) { m_Text = parameterName + "=" + parameterValue; }
        public Parameter(string parameterName, double parameterValue) { m_Text = parameterName + "=" + parameterValue.ToString(CultureInfo.InvariantCulture); }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[FirebaseAnalytics] event " + name + string.Concat(parameters.Select(p => " " + p.m_Text)));
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[FirebaseAnalytics] user property " + name + "=" + property);
        }
    }
}

namespace Firebase.Crashlytics
{
    public static class Crashlytics
    {
        public static void LogException(Exception exception) { Debug.Log("[Crashlytics] exception " + exception.GetType().Name + ": " + exception.Message); }
        public static void Log(string message) { Debug.Log("[Crashlytics] log " + message); }
        public static void SetCustomKey(string key, string value) { Debug.Log("[Crashlytics] key " + key + "=" + value); }
    }
}
