// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners of a UnityEvent: the persistent ones wired in the view (serialized, copied by
    /// Instantiate) run first, then the ones added from code (not serialized, as in Unity).
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private List<Delegate> _runtimeListeners;

        private List<Delegate> RuntimeListeners
        {
            get
            {
                if (_runtimeListeners == null)
                {
                    _runtimeListeners = new List<Delegate>();
                }

                return _runtimeListeners;
            }
        }

        public void RemoveAllListeners()
        {
            RuntimeListeners.Clear();
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                RuntimeListeners.Add(call);
            }
        }

        protected void RemoveDelegate(Delegate call)
        {
            if (call == null)
            {
                return;
            }

            List<Delegate> listeners = RuntimeListeners;
            for (int i = listeners.Count - 1; i >= 0; i--)
            {
                if (listeners[i].Equals(call))
                {
                    listeners.RemoveAt(i);
                }
            }
        }

        /// <summary>Calls every listener; one added or removed during the call takes effect next time.</summary>
        protected void InvokeAll(object[] args, Action<Delegate> runtimeCall)
        {
            if (m_PersistentCalls != null)
            {
                foreach (PersistentCall call in m_PersistentCalls.ToArray())
                {
                    if (call != null)
                    {
                        call.Invoke(args);
                    }
                }
            }

            foreach (Delegate listener in RuntimeListeners.ToArray())
            {
                runtimeCall(listener);
            }
        }
    }
}
