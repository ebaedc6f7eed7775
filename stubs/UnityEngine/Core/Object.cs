// Stand-in for UnityEngine.Object (Unity engine): names, Unity's "fake null", Instantiate, Destroy and the object finders.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Ids here count up from 1, so every id is positive; Unity gives objects created at run
        /// time negative instance ids.
        /// </summary>
        private static int nextInstanceId = 1;

        private readonly int instanceId;
        private string objectName = string.Empty;

        // Set once the object is destroyed; == null is then true (Unity's fake null).
        internal bool standInDestroyed;

        public HideFlags hideFlags { get; set; }

        public Object()
        {
            instanceId = nextInstanceId++;
        }

        public string name
        {
            get { return GetStandInName(); }
            set { SetStandInName(value); }
        }

        /// <summary>
        /// This base getter returns the stored name even after the object is destroyed; reading or
        /// setting name on a destroyed object in Unity throws a MissingReferenceException instead.
        /// </summary>
        internal virtual string GetStandInName()
        {
            return objectName;
        }

        internal virtual void SetStandInName(string value)
        {
            objectName = value ?? string.Empty;
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            if (standInDestroyed)
            {
                return "null";
            }
            return name + " (" + GetType().FullName + ")";
        }

        // --- fake null -------------------------------------------------------------------------------------------

        private static bool IsAlive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.standInDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null);
            bool bNull = ReferenceEquals(b, null);
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return !IsAlive(a);
            }
            if (aNull)
            {
                return !IsAlive(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && !IsAlive(this);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        // --- Instantiate -----------------------------------------------------------------------------------------

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        // --- Destroy ---------------------------------------------------------------------------------------------

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            Lifecycle.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAlive(target))
            {
                return;
            }
            GameObject go = target as GameObject;
            if (go == null && target is Component component)
            {
                go = component.gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.standInSceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        // --- finders ---------------------------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Lifecycle.FindObjects(type, false))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Lifecycle.FindObjects(typeof(T), false))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }
    }

    // Stand-in for UnityEngine.HideFlags (Unity engine).
    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// This stub defines only HideInHierarchy; Unity's HideFlags has further members, and
        /// HideInHierarchy has the same value there.
        /// </summary>
        HideInHierarchy = 1
    }
}
