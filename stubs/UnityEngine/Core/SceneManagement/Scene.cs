// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle to a loaded scene.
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
        /// <summary>
        /// Only Single is defined in this stub; Unity's LoadSceneMode also has Additive.
        /// </summary>
        Single = 0
    }
}
