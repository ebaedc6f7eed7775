// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a loaded scene.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int standInHandle;

        internal Scene(int handle)
        {
            standInHandle = handle;
        }

        public int handle
        {
            get { return standInHandle; }
        }

        public string name
        {
            get { return SceneManager.NameOf(standInHandle); }
        }

        public bool isLoaded
        {
            get { return SceneManager.IsLoaded(standInHandle); }
        }

        public bool IsValid()
        {
            return SceneManager.IsLoaded(standInHandle);
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in Lifecycle.Roots())
            {
                if (go.standInSceneHandle == standInHandle && !go.standInPlaceholder)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.standInHandle == b.standInHandle;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.standInHandle != b.standInHandle;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.standInHandle == standInHandle;
        }

        public override int GetHashCode()
        {
            return standInHandle;
        }
    }

    // Stand-in for UnityEngine.SceneManagement.LoadSceneMode (Unity engine).
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
