// Stand-in for UnityEngine.AndroidJavaObject (Unity engine): there is no Java VM, so calls do nothing.
// Calls return default values, except that a call asking for an AndroidJavaObject gets a new blank one,
// so chained calls (activity -> intent -> ...) run through without a device.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Blank<T>(methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Blank<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Blank<T>(fieldName);
        }

        public void Dispose()
        {
        }

        private static T Blank<T>(string member)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(member);
            }
            return default(T);
        }
    }
}
