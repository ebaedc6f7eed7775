using System;
using System.Collections.Generic;

namespace Framework.Common.Event
{
    /// <summary>
    /// The listeners of one named event, in the order they were added. A listener is kept as given
    /// (Action or Action&lt;T&gt;), so one name can carry listeners of different payload types.
    /// </summary>
    public class Event
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        public void Add(Delegate listener)
        {
            listeners.Add(listener);
        }

        public void Remove(Delegate listener)
        {
            listeners.Remove(listener);
        }

        public bool Contains(Delegate listener)
        {
            return listeners.Contains(listener);
        }

        /// <summary>
        /// A copy taken when dispatch starts, so listeners may add or remove listeners while it runs.
        /// </summary>
        public Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }
    }
}
