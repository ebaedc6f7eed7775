// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): loads scene views from Resources/Scenes/<name>.json.
//
// As in Unity, LoadScene does not load at once: the load happens at the start of the next frame (Engine.Frame), before
// the posted actions and Start. Single mode destroys the roots of the loaded scenes (not DontDestroyOnLoad ones), builds
// the new roots, makes the new scene active, runs Awake/OnEnable on them, then raises sceneLoaded; Start follows in that
// frame. LoadSceneAsync works the same way; its AsyncOperation is done after the load (with allowSceneActivation false it
// waits at progress 0.9 until that turns true).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;

        private sealed class Request
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        private static readonly List<Request> requests = new List<Request>();
        private static int nextHandle = 1;
        private static int activeHandle;
        private static int loadingHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            StandInReset();
        }

        internal static void StandInReset()
        {
            names.Clear();
            requests.Clear();
            nextHandle = 1;
            activeHandle = 0;
            loadingHandle = 0;
            sceneLoaded = null;
            names[0] = string.Empty;
            names[DontDestroyOnLoadHandle] = "DontDestroyOnLoad";
        }

        internal static int CurrentHandleForNewObjects
        {
            get { return loadingHandle != 0 ? loadingHandle : activeHandle; }
        }

        internal static string NameOf(int handle)
        {
            return names.TryGetValue(handle, out string n) ? n : null;
        }

        internal static Scene SceneOf(GameObject go)
        {
            return new Scene(go.transform.root.gameObject.standInSceneHandle);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(activeHandle);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Exists(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has no view " + ViewFile(sceneName) + ".");
                return;
            }
            requests.Add(new Request { name = sceneName, mode = mode });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Exists(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has no view " + ViewFile(sceneName) + ".");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            requests.Add(new Request { name = sceneName, mode = mode, operation = op });
            return op;
        }

        private static string ViewFile(string sceneName)
        {
            return Path.Combine(Engine.ResourcesRoot, "Scenes", sceneName + ".json");
        }

        private static bool Exists(string sceneName)
        {
            return !string.IsNullOrEmpty(sceneName) && File.Exists(ViewFile(sceneName));
        }

        // Called by Engine.Frame at the start of each frame.
        internal static void StandInProcessPending()
        {
            while (requests.Count > 0)
            {
                Request r = requests[0];
                if (r.operation != null && !r.operation.allowSceneActivation)
                {
                    return;
                }
                requests.RemoveAt(0);
                Load(r.name, r.mode);
                r.operation?.StandInComplete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            JsonElement view;
            try
            {
                view = JsonDocument.Parse(File.ReadAllText(ViewFile(sceneName)), ViewLoader.JsonOptions).RootElement;
            }
            catch (Exception e)
            {
                Debug.LogError("Scene '" + sceneName + "' view can't be read: " + e.Message);
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                List<int> old = new List<int>();
                foreach (int h in names.Keys)
                {
                    if (h > 0)
                    {
                        old.Add(h);
                    }
                }
                foreach (GameObject root in Lifecycle.Roots())
                {
                    if (root.standInSceneHandle != DontDestroyOnLoadHandle)
                    {
                        Lifecycle.DestroyNow(root);
                    }
                }
                foreach (int h in old)
                {
                    names.Remove(h);
                }
            }
            int handle = nextHandle++;
            names[handle] = sceneName;
            if (mode == LoadSceneMode.Single || activeHandle <= 0)
            {
                activeHandle = handle;
            }
            loadingHandle = handle;
            List<GameObject> roots;
            try
            {
                roots = ViewLoader.BuildScene(view, sceneName);
                foreach (GameObject root in roots)
                {
                    root.standInSceneHandle = handle;
                    Lifecycle.SetAssetFlag(root, false);
                }
                foreach (GameObject root in roots)
                {
                    Lifecycle.Activate(root);
                }
            }
            finally
            {
                loadingHandle = 0;
            }
            // Only sceneLoaded is raised here. Unlike Unity, no sceneUnloaded or
            // activeSceneChanged event fires when Single mode drops the old scenes or the active
            // scene changes.
            RaiseLoaded(new Scene(handle), mode);
        }

        private static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded == null)
            {
                return;
            }
            foreach (Delegate d in sceneLoaded.GetInvocationList())
            {
                try
                {
                    ((Action<Scene, LoadSceneMode>)d)(scene, mode);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }
    }
}
