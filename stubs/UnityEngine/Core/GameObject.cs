// Stand-in for UnityEngine.GameObject (Unity engine): components, activation, tags and the scene finders.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> standInComponents = new List<Component>();
        internal Transform standInTransform;
        internal bool standInActiveSelf = true;

        // An asset (a loaded prefab, or a view or copy still being built) lives outside every scene and gets no messages.
        internal bool standInIsAsset;

        // A blank placeholder made by the view loader for an unset engine reference: left out of child lookups.
        internal bool standInPlaceholder;

        // The scene a root object belongs to (SceneManager handles); children follow their root.
        internal int standInSceneHandle;

        private string objectTag = "Untagged";

        public GameObject() : this("New Game Object", false)
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asAsset)
        {
            this.name = name ?? string.Empty;
            standInIsAsset = asAsset;
            standInSceneHandle = SceneManagement.SceneManager.CurrentHandleForNewObjects;
            standInTransform = new Transform();
            standInTransform.standInGameObject = this;
            standInComponents.Add(standInTransform);
            Lifecycle.Register(this);
        }

        public Transform transform
        {
            get { return standInTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return objectTag; }
            // Any string is kept here and null or empty becomes Untagged, while Unity throws for a
            // tag not defined in the Tag Manager.
            set { objectTag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// Any int is stored here, while Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return standInActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (standInIsAsset || standInDestroyed)
                {
                    return false;
                }
                return ActiveChain();
            }
        }

        // activeSelf of this object and all its parents (ignores the asset flag).
        internal bool ActiveChain()
        {
            Transform t = standInTransform;
            while (t != null)
            {
                if (!t.standInGameObject.standInActiveSelf)
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        public UnityEngine.SceneManagement.Scene scene
        {
            get { return SceneManagement.SceneManager.SceneOf(this); }
        }

        public void SetActive(bool value)
        {
            if (standInActiveSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            standInActiveSelf = value;
            bool after = activeInHierarchy;
            if (before && !after)
            {
                Lifecycle.Deactivate(this);
            }
            else if (!before && after)
            {
                Lifecycle.Activate(this);
            }
        }

        public bool CompareTag(string tag)
        {
            return objectTag == tag;
        }

        // --- components ------------------------------------------------------------------------------------------

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Lifecycle.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in standInComponents)
            {
                if (!c.standInDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> results = new List<T>();
            GetComponents(results);
            return results.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in standInComponents)
            {
                if (!c.standInDestroyed && c is T t)
                {
                    results.Add(t);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy || standInIsAsset)
            {
                Component c = GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            foreach (Transform child in standInTransform.standInChildren)
            {
                if (child.standInGameObject.standInPlaceholder)
                {
                    continue;
                }
                Component c = child.standInGameObject.GetComponentInChildren(type, includeInactive);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            GetComponentsInChildren(includeInactive, results);
            return results.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Component c in CollectInChildren(typeof(T), includeInactive))
            {
                results.Add((T)(object)c);
            }
        }

        private List<Component> CollectInChildren(Type type, bool includeInactive)
        {
            List<Component> results = new List<Component>();
            CollectInChildren(type, includeInactive, results);
            return results;
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> results)
        {
            if (!includeInactive && !(activeInHierarchy || (standInIsAsset && ActiveChain())))
            {
                return;
            }
            foreach (Component c in standInComponents)
            {
                if (!c.standInDestroyed && type.IsInstanceOfType(c))
                {
                    results.Add(c);
                }
            }
            foreach (Transform child in standInTransform.standInChildren)
            {
                if (!child.standInGameObject.standInPlaceholder)
                {
                    child.standInGameObject.CollectInChildren(type, includeInactive, results);
                }
            }
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            Transform t = standInTransform;
            while (t != null)
            {
                GameObject go = t.standInGameObject;
                if (includeInactive || go.activeInHierarchy || go.standInIsAsset)
                {
                    Component c = go.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
                t = t.parent;
            }
            return null;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.SendToGameObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // --- static finders --------------------------------------------------------------------------------------

        public static GameObject Find(string name)
        {
            return Lifecycle.FindByNameOrPath(name);
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Lifecycle.LiveObjects())
            {
                if (go.activeInHierarchy && go.objectTag == tag)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> results = new List<GameObject>();
            foreach (GameObject go in Lifecycle.LiveObjects())
            {
                if (go.activeInHierarchy && go.objectTag == tag)
                {
                    results.Add(go);
                }
            }
            return results.ToArray();
        }
    }

    // Stand-in for UnityEngine.SendMessageOptions (Unity engine).
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
