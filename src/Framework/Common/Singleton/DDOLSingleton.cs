/*
 * Lazily puts one component of type T on a shared GameObject named DDOL that survives scene loads,
 * and finds or creates that object on first access. The cached reference is cleared when the
 * application quits.
 */
using UnityEngine;

namespace Framework.Common.Singleton
{
    public abstract class DDOLSingleton<T> : MonoBehaviour where T : DDOLSingleton<T>
    {
        protected static T _Instance;
        protected DDOLSingleton(){}

        public static T Instance
        {
            get
            {
                if (null == _Instance)
                {
                    // GameObject.Find only returns active objects, so if the DDOL object is
                    // inactive, a second one is created.
                    GameObject rootGo = GameObject.Find("DDOL");
                    if (null == rootGo)
                    {
                        rootGo = new GameObject("DDOL");
                        GameObject.DontDestroyOnLoad(rootGo);
                    }
                    // GetOrAdd reuses a T that is already on the object, so repeated access after
                    // a reset does not stack duplicate components.
                    _Instance = rootGo.GetOrAdd<T>();
                }
                return _Instance;
            }
        }
        void OnApplicationQuit()
        {
            //在退出时必须释放
            _Instance = null;
        }
    }
}
