// Stand-in for Firebase.Analytics.FirebaseAnalytics and Parameter (Firebase Unity SDK): logged events are kept in a list.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace Firebase.Analytics
{
    /// <summary>One named event parameter.</summary>
    public class Parameter
    {
        public readonly string Name;
        public readonly object Value;

        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }
    }

    /// <summary>An event as it was logged (stand-in record for tests).</summary>
    public sealed class LoggedEvent
    {
        public string Name;
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login";

        private static readonly object Gate = new object();
        private static readonly List<LoggedEvent> logged = new List<LoggedEvent>();
        private static bool collectionEnabled = true;

        static FirebaseAnalytics()
        {
            Engine.Resetting += () =>
            {
                lock (Gate)
                {
                    logged.Clear();
                    collectionEnabled = true;
                    UserId = null;
                }
            };
        }

        /// <summary>The user id last set by SetUserId.</summary>
        public static string UserId { get; private set; }

        /// <summary>Stand-in test hook: a copy of the events logged so far, oldest first.</summary>
        public static List<LoggedEvent> LoggedEvents
        {
            get
            {
                lock (Gate)
                {
                    return new List<LoggedEvent>(logged);
                }
            }
        }

        public static void LogEvent(string name)
        {
            Record(name, null);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Record(name, new[] { new Parameter(parameterName, parameterValue) });
        }

        public static void LogEvent(string name, string parameterName, long parameterValue)
        {
            Record(name, new[] { new Parameter(parameterName, parameterValue) });
        }

        public static void LogEvent(string name, string parameterName, int parameterValue)
        {
            Record(name, new[] { new Parameter(parameterName, parameterValue) });
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            Record(name, new[] { new Parameter(parameterName, parameterValue) });
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Record(name, parameters);
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            lock (Gate)
            {
                collectionEnabled = enabled;
            }
        }

        public static void SetUserId(string userId)
        {
            lock (Gate)
            {
                UserId = userId;
            }
        }

        private static void Record(string name, Parameter[] parameters)
        {
            LoggedEvent entry = new LoggedEvent { Name = name };
            if (parameters != null)
            {
                foreach (Parameter parameter in parameters)
                {
                    entry.Parameters[parameter.Name] = parameter.Value;
                }
            }
            lock (Gate)
            {
                if (collectionEnabled)
                {
                    logged.Add(entry);
                }
            }
        }
    }
}
