// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset, loaded from a JSON view or made by CreateInstance.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = StandInCreate(type);
            if (so != null)
            {
                StandInEnable(so);
            }
            return so;
        }

        // A fresh instance with the serializer's defaults, before Awake/OnEnable.
        internal static ScriptableObject StandInCreate(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("ScriptableObject.CreateInstance: invalid type " + type);
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializedFields.ApplyDefaults(so);
            return so;
        }

        internal static void StandInEnable(ScriptableObject so)
        {
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
        }
    }
}
