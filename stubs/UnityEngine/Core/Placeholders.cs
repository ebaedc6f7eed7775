// Part of the Unity engine stand-in: blank stand-in objects for art that does not ship and for engine references a view leaves unset.
using System;

namespace UnityEngine.StandIn
{
    internal static class Placeholders
    {
        // Engine types (from the stand-in assembly) that get a placeholder; project types and the bare base classes never do.
        internal static bool IsEngineType(Type t)
        {
            if (t.Assembly != typeof(Object).Assembly || !typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
            {
                return false;
            }
            return t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)
                && t != typeof(ScriptableObject);
        }

        // An asset type (not GameObject or Component) from the stand-in assembly: missing art comes back as one of these.
        internal static bool IsAssetType(Type t)
        {
            return IsEngineType(t) && t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t);
        }

        internal static Object Asset(Type t, string name)
        {
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                o = ScriptableObject.StandInCreate(t);
            }
            else
            {
                o = (Object)Activator.CreateInstance(t, true);
                SerializedFields.ApplyDefaults(o);
            }
            if (o != null)
            {
                o.name = name;
            }
            return o;
        }

        // A placeholder for a GameObject or component reference: a hidden child of owner (or a lone asset object if owner is null).
        internal static Object ForObject(Type t, string name, GameObject owner)
        {
            GameObject go = new GameObject(name, true);
            go.standInPlaceholder = true;
            go.hideFlags = HideFlags.HideInHierarchy;
            if (owner != null)
            {
                Lifecycle.AttachRaw(go.transform, owner.transform);
                if (owner.transform is RectTransform)
                {
                    Lifecycle.MakeRectTransform(go);
                }
            }
            if (t == typeof(GameObject))
            {
                return go;
            }
            if (t == typeof(RectTransform))
            {
                return Lifecycle.MakeRectTransform(go);
            }
            if (t == typeof(Transform))
            {
                return go.transform;
            }
            return go.AddComponent(t);
        }

        internal static Object For(Type t, string name, GameObject owner)
        {
            if (IsAssetType(t))
            {
                return Asset(t, name);
            }
            return ForObject(t, name, owner);
        }
    }
}
