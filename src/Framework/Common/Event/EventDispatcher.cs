/*
 * AddListener creates a name's Event on first use and appends to it, RemoveListener drops one
 * occurrence, and TriggerEvent walks a snapshot, keeping the listeners whose delegate casts with
 * as to the trigger's type. A listener that throws is logged and the rest still run. A name's
 * entry stays in the dictionary after its last listener is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Common.Event
{
    /// <summary>
    /// Events keyed by name. A trigger reaches the listeners of that name whose payload type matches:
    /// TriggerEvent(name) runs the Action listeners, TriggerEvent&lt;T&gt;(name, arg) the Action&lt;T&gt; ones.
    /// Triggering a name nobody listens to does nothing.
    /// </summary>
    public static class EventDispatcher
    {
        /// <summary>
        /// Names are matched with the default, case-sensitive string comparer.
        /// </summary>
        private static readonly Dictionary<string, Event> events = new Dictionary<string, Event>();

        public static void AddListener(string eventName, Action listener)
        {
            Add(eventName, listener);
        }

        public static void AddListener<T>(string eventName, Action<T> listener)
        {
            // A listener added as Action<bool> is reached by TriggerEvent<bool>, not by
            // TriggerEvent(name).
            Add(eventName, listener);
        }

        public static void RemoveListener(string eventName, Action listener)
        {
            Remove(eventName, listener);
        }

        public static void RemoveListener<T>(string eventName, Action<T> listener)
        {
            Remove(eventName, listener);
        }

        public static void TriggerEvent(string eventName)
        {
            Event evt;
            if (!events.TryGetValue(eventName, out evt))
            {
                return;
            }

            foreach (Delegate listener in evt.Snapshot())
            {
                // Action<T> listeners under the same name fail this cast and are skipped.
                Action action = listener as Action;
                // A listener removed by an earlier one during this dispatch is skipped.
                if (action == null || !evt.Contains(listener))
                {
                    continue;
                }

                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // The loop continues after logging, so one throwing listener does not stop the
                    // others.
                    Debug.LogError("Listener of " + eventName + " threw: " + e);
                }
            }
        }

        public static void TriggerEvent<T>(string eventName, T arg)
        {
            Event evt;
            if (!events.TryGetValue(eventName, out evt))
            {
                return;
            }

            foreach (Delegate listener in evt.Snapshot())
            {
                Action<T> action = listener as Action<T>;
                // A listener removed by an earlier one during this dispatch is skipped.
                if (action == null || !evt.Contains(listener))
                {
                    continue;
                }

                try
                {
                    action(arg);
                }
                catch (Exception e)
                {
                    Debug.LogError("Listener of " + eventName + " threw: " + e);
                }
            }
        }

        private static void Add(string eventName, Delegate listener)
        {
            // Null listeners are dropped; the same delegate added twice is stored twice and runs
            // twice per trigger.
            if (listener == null)
            {
                return;
            }

            Event evt;
            if (!events.TryGetValue(eventName, out evt))
            {
                evt = new Event();
                events.Add(eventName, evt);
            }
            evt.Add(listener);
        }

        private static void Remove(string eventName, Delegate listener)
        {
            Event evt;
            if (!events.TryGetValue(eventName, out evt))
            {
                return;
            }

            // Only the first equal delegate is removed, so a listener added twice needs two
            // removals; an unknown one is ignored.
            evt.Remove(listener);
        }
    }
}
