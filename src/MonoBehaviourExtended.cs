/*
 * Extension helpers for Unity objects: a log call that exists only in LOG builds, GetOrAdd, and a
 * GetComponent lookup by path. GetOrAdd finds a child by slash-separated path, or uses the object
 * itself when no path is given, and returns its T component, adding one if it is absent. The
 * Transform and MonoBehaviour overloads forward to the GameObject version.
 */
using UnityEngine;
using System.Diagnostics;

public static class MonoBehaviourExtended 
{
    // Logging.
    [Conditional("LOG")]
    public static void Log(this MonoBehaviour mono, object message) 
    {
        // Because of the Conditional attribute, calls to Log, including evaluation of their
        // arguments, are removed from builds that do not define LOG.
        UnityEngine.Debug.Log(message); 
    }

    public static T GetOrAdd<T>(this GameObject go, string path = "") where T : Component
    {
        Transform parentGo;
        if(string.IsNullOrEmpty(path))
        {
            parentGo = go.transform;
        }
        else
        {
            // Transform.Find takes a relative child path such as "Panel/Button" and returns null
            // if no such child exists.
            parentGo = go.transform.Find(path);
        }

        if (parentGo == null)
        {
            // A bad path logs an error and returns null, rather than adding the component to the
            // root object.
            UnityEngine.Debug.LogError("GetOrAdd not Find GameObject at Path: " + path);
            return null;
        }

        T component = parentGo.gameObject.GetComponent<T>();
        if (component == null)
        {
            component = parentGo.gameObject.AddComponent<T>();
        }
        return component;
    }

    public static T GetOrAdd<T>(this Transform go, string path = "")  where T : Component
    {
        return go.gameObject.GetOrAdd<T>(path);
    }

    public static T GetOrAdd<T>(this MonoBehaviour go, string path = "") where T : Component
    {
        return go.gameObject.GetOrAdd<T>(path);
    }

    /// <summary>
    /// 根据路径获取节点的组件
    /// </summary>
    public static T GetComponent<T>(this Transform go, string path) where T : Component
    {
        var parentGo = go;
        if (!string.IsNullOrEmpty(path))
        {
            parentGo = go.Find(path);
            if (null == parentGo)
            {
                // Unlike GetOrAdd, a missing child returns null silently and nothing is added. An
                // empty path reads the component from the transform itself.
                return null;
            }
        }
        return parentGo.GetComponent<T>();
    }
}
