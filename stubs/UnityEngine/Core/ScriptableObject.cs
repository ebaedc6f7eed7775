// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset, loaded from a JSON view.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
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
