// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0>, UnityEvent<T0, T1> (Unity engine).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            InvokeAll(new object[0], listener => ((UnityAction)listener)());
        }
    }

    /// <summary>
    /// Unlike Unity's, this UnityEvent&lt;T0&gt; has no RemoveListener; only RemoveAllListeners
    /// drops its listeners.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 }, listener => ((UnityAction<T0>)listener)(arg0));
        }
    }
}
