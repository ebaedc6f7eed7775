// Part of the Unity engine stand-in: the live object registry, component creation, activation, Start, broadcast messages and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    internal static class Lifecycle
    {
        // Every GameObject not yet destroyed (assets too), in creation order.
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        private static bool objectsDirty;

        private sealed class PendingDestroy
        {
            public Object target;
            public double when;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Clear()
        {
            objects.Clear();
            pendingStart.Clear();
            pendingDestroys.Clear();
            objectsDirty = false;
        }

        private static void Compact()
        {
            if (objectsDirty)
            {
                objects.RemoveAll(o => o.standInDestroyed);
                objectsDirty = false;
            }
        }

        // Live scene objects (not assets, not destroyed), in creation order.
        internal static List<GameObject> LiveObjects()
        {
            Compact();
            List<GameObject> list = new List<GameObject>(objects.Count);
            foreach (GameObject go in objects)
            {
                if (!go.standInDestroyed && !go.standInIsAsset)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        // Root objects of the loaded scenes and DontDestroyOnLoad, in creation order.
        internal static List<GameObject> Roots()
        {
            Compact();
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.standInDestroyed && !go.standInIsAsset && go.standInTransform.standInParent == null)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        internal static void SetAssetFlag(GameObject go, bool isAsset)
        {
            go.standInIsAsset = isAsset;
            foreach (Transform child in go.standInTransform.standInChildren)
            {
                SetAssetFlag(child.standInGameObject, isAsset);
            }
        }

        // Puts child under parent with no messages and no change of local values (used while building).
        internal static void AttachRaw(Transform child, Transform parent)
        {
            if (child.standInParent != null)
            {
                child.standInParent.standInChildren.Remove(child);
            }
            child.standInParent = parent;
            if (parent != null)
            {
                parent.standInChildren.Add(child);
            }
        }

        // --- components ------------------------------------------------------------------------------------------

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.standInDestroyed)
            {
                // Adding a component to a destroyed GameObject throws InvalidOperationException in
                // this stub, while Unity throws MissingReferenceException with this same message,
                // so a catch written for the Unity exception type will not match here.
                throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform))
                {
                    return MakeRectTransform(go);
                }
                return go.standInTransform;
            }
            foreach (Type required in RequiredComponents(type))
            {
                if (go.GetComponent(required) == null && !required.IsAbstract)
                {
                    AddComponent(go, required);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.standInGameObject = go;
            go.standInComponents.Add(c);
            SerializedFields.ApplyDefaults(c);
            if (go.activeInHierarchy)
            {
                Wake(c);
            }
            return c;
        }

        // Gives go a RectTransform in place of its Transform (keeping parent, children and local values).
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            if (go.standInTransform is RectTransform existing)
            {
                return existing;
            }
            Transform old = go.standInTransform;
            RectTransform rect = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
            rect.standInGameObject = go;
            rect.CopyLocalValuesFrom(old);
            if (old.standInParent != null)
            {
                List<Transform> siblings = old.standInParent.standInChildren;
                siblings[siblings.IndexOf(old)] = rect;
                rect.standInParent = old.standInParent;
            }
            foreach (Transform child in old.standInChildren)
            {
                child.standInParent = rect;
                rect.standInChildren.Add(child);
            }
            old.standInChildren.Clear();
            old.standInParent = null;
            old.standInDestroyed = true;
            go.standInComponents[go.standInComponents.IndexOf(old)] = rect;
            go.standInTransform = rect;
            return rect;
        }

        private static readonly Dictionary<Type, List<Type>> requiredCache = new Dictionary<Type, List<Type>>();

        // Types named by [RequireComponent] on the type or its bases (read by reflection: any Type-valued member).
        private static List<Type> RequiredComponents(Type type)
        {
            if (requiredCache.TryGetValue(type, out List<Type> cached))
            {
                return cached;
            }
            List<Type> list = new List<Type>();
            foreach (object attribute in type.GetCustomAttributes(true))
            {
                Type at = attribute.GetType();
                if (at.Name != "RequireComponent")
                {
                    continue;
                }
                foreach (FieldInfo f in at.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.FieldType == typeof(Type) && f.GetValue(attribute) is Type t && !list.Contains(t))
                    {
                        list.Add(t);
                    }
                }
                foreach (PropertyInfo p in at.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.GetValue(attribute) is Type t && !list.Contains(t))
                    {
                        list.Add(t);
                    }
                }
            }
            list.RemoveAll(t => t == type || !typeof(Component).IsAssignableFrom(t));
            requiredCache[type] = list;
            return list;
        }

        // --- activation ------------------------------------------------------------------------------------------

        private static bool IsEnabled(Component c)
        {
            return !(c is Behaviour b) || b.standInEnabledRaw;
        }

        // Awake (once), then OnEnable if enabled; queues Start.
        internal static void Wake(Component c)
        {
            GameObject go = c.standInGameObject;
            if (c.standInDestroyed || go == null || !go.activeInHierarchy)
            {
                return;
            }
            if (!c.standInAwoken)
            {
                c.standInAwoken = true;
                Messages.Call(c, "Awake");
            }
            if (!c.standInDestroyed && go.activeInHierarchy && IsEnabled(c) && !c.standInEnabledCalled)
            {
                c.standInEnabledCalled = true;
                Messages.Call(c, "OnEnable");
                if (!c.standInStarted && !pendingStart.Contains(c))
                {
                    pendingStart.Add(c);
                }
            }
        }

        // Runs Awake/OnEnable on go and its active children (go just became active in the hierarchy).
        internal static void Activate(GameObject go)
        {
            if (go.standInDestroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.standInComponents.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.standInTransform.standInChildren.ToArray())
            {
                Activate(child.standInGameObject);
            }
        }

        // Runs OnDisable on go and its children that were enabled, and stops their coroutines (go just became inactive).
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.standInComponents.ToArray())
            {
                if (c.standInEnabledCalled)
                {
                    c.standInEnabledCalled = false;
                    Messages.Call(c, "OnDisable");
                }
                if (c is MonoBehaviour mb)
                {
                    Scheduler.StopAll(mb);
                }
            }
            foreach (Transform child in go.standInTransform.standInChildren.ToArray())
            {
                if (child.standInGameObject.standInActiveSelf)
                {
                    Deactivate(child.standInGameObject);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            GameObject go = b.standInGameObject;
            if (b.standInDestroyed || go == null || !go.activeInHierarchy)
            {
                return;
            }
            if (b.standInEnabledRaw)
            {
                Wake(b);
            }
            else if (b.standInEnabledCalled)
            {
                b.standInEnabledCalled = false;
                Messages.Call(b, "OnDisable");
            }
        }

        // Start (void or IEnumerator) for each enabled, active component that has not started yet.
        internal static void RunStarts()
        {
            for (int round = 0; round < 10 && pendingStart.Count > 0; round++)
            {
                Component[] now = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in now)
                {
                    if (c.standInStarted || c.standInDestroyed || !c.standInEnabledCalled)
                    {
                        continue;
                    }
                    if (!c.standInGameObject.activeInHierarchy || !IsEnabled(c))
                    {
                        continue;
                    }
                    c.standInStarted = true;
                    object result = Messages.CallWithResult(c, "Start");
                    if (result is IEnumerator routine && c is MonoBehaviour mb && !mb.standInDestroyed)
                    {
                        Scheduler.Start(mb, routine);
                    }
                }
            }
        }

        // Sends a message to every enabled component of every active object (Update and friends only after Start).
        // The receivers are taken when the pass begins: an object activated during the pass gets the message next time.
        internal static void Broadcast(string message, params object[] args)
        {
            bool needsStart = message == "Update" || message == "LateUpdate" || message == "FixedUpdate";
            List<Component> receivers = new List<Component>();
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.standInComponents)
                {
                    if (!c.standInDestroyed && IsEnabled(c) && !(needsStart && !c.standInStarted) && Messages.Has(c.GetType(), message, args.Length))
                    {
                        receivers.Add(c);
                    }
                }
            }
            foreach (Component c in receivers)
            {
                if (!c.standInDestroyed && c.standInGameObject.activeInHierarchy && IsEnabled(c))
                {
                    Messages.Call(c, message, args);
                }
            }
        }

        // --- destroy ---------------------------------------------------------------------------------------------

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new PendingDestroy { target = obj, when = Time.standInTime + Math.Max(0f, delay) });
        }

        internal static void ProcessDestroys()
        {
            for (int round = 0; round < 20; round++)
            {
                List<PendingDestroy> due = new List<PendingDestroy>();
                foreach (PendingDestroy p in pendingDestroys)
                {
                    if (p.when <= Time.standInTime + 1e-6)
                    {
                        due.Add(p);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (PendingDestroy p in due)
                {
                    pendingDestroys.Remove(p);
                }
                foreach (PendingDestroy p in due)
                {
                    if (!p.target.standInDestroyed)
                    {
                        DestroyNow(p.target);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.standInDestroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.standInIsAsset && Resources.IsLoadedAsset(go))
                {
                    Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                    return;
                }
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Messages.Call(obj, "OnDisable");
                    Messages.Call(obj, "OnDestroy");
                }
                obj.standInDestroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            GameObject go = c.standInGameObject;
            if (c.standInEnabledCalled)
            {
                c.standInEnabledCalled = false;
                Messages.Call(c, "OnDisable");
            }
            if (c.standInAwoken)
            {
                Messages.Call(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
            {
                Scheduler.StopAll(mb);
                Scheduler.CancelInvoke(mb);
            }
            c.standInDestroyed = true;
            if (go != null)
            {
                go.standInComponents.Remove(c);
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.standInTransform.standInChildren)
            {
                Collect(child.standInGameObject, into);
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            // Mark first so that code run by OnDisable/OnDestroy sees the objects as going away only once.
            foreach (GameObject go in all)
            {
                foreach (Component c in go.standInComponents.ToArray())
                {
                    if (c.standInEnabledCalled)
                    {
                        c.standInEnabledCalled = false;
                        Messages.Call(c, "OnDisable");
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.standInComponents.ToArray())
                {
                    if (c.standInAwoken && !c.standInDestroyed)
                    {
                        Messages.Call(c, "OnDestroy");
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.standInComponents.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        Scheduler.StopAll(mb);
                        Scheduler.CancelInvoke(mb);
                    }
                    c.standInDestroyed = true;
                }
                go.standInDestroyed = true;
            }
            Transform t = root.standInTransform;
            if (t.standInParent != null)
            {
                t.standInParent.standInChildren.Remove(t);
            }
            objectsDirty = true;
        }

        // Reset: every live object is destroyed (OnDisable/OnDestroy run), assets are marked destroyed.
        internal static void DestroyEverything()
        {
            foreach (GameObject root in Roots())
            {
                try
                {
                    DestroyNow(root);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.standInComponents)
                {
                    c.standInDestroyed = true;
                }
                go.standInDestroyed = true;
            }
        }

        // --- finders ---------------------------------------------------------------------------------------------

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (go.standInPlaceholder || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.standInComponents.ToArray())
                {
                    if (!c.standInDestroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // GameObject.Find: a name, or a path with '/' ("/Root/Child" from a root); active objects only.
        internal static GameObject FindByNameOrPath(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!name.Contains("/"))
            {
                foreach (GameObject go in LiveObjects())
                {
                    if (!go.standInPlaceholder && go.name == name && go.activeInHierarchy)
                    {
                        return go;
                    }
                }
                return null;
            }
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in LiveObjects())
            {
                if (go.standInPlaceholder || go.name != parts[0] || !go.activeInHierarchy)
                {
                    continue;
                }
                if (fromRoot && go.standInTransform.standInParent != null)
                {
                    continue;
                }
                GameObject found = Descend(go.standInTransform, parts, 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject Descend(Transform t, string[] parts, int index)
        {
            if (index == parts.Length)
            {
                return t.standInGameObject;
            }
            foreach (Transform child in t.standInChildren)
            {
                if (!child.standInGameObject.standInPlaceholder && child.name == parts[index] && child.standInGameObject.activeInHierarchy)
                {
                    GameObject found = Descend(child, parts, index + 1);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
