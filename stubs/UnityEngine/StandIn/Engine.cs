// Part of the Unity engine stand-in: the player loop (fixed 1/30 s frames), scene start, posting, and the hierarchy finders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        public const float FrameTime = 1f / 30f;

        private static readonly List<Action> posted = new List<Action>();
        private static bool inFrame;

        // Raised at the end of Reset; stand-ins with static state subscribe from their static constructor. Never cleared.
        public static event Action Resetting;

        // Per-frame hooks (physics, tweens, services). Never cleared by Reset.
        public static event Action BeforeUpdate;
        public static event Action AfterUpdate;

        // UI fills this from EngineInput.cs: each returns a short state text for the components it knows, else null.
        public static readonly List<Func<Component, string>> Describers = new List<Func<Component, string>>();

        // Set by Application.Quit; the host stops its loop.
        public static bool QuitRequested { get; set; }

        // Where Resources.Load and the scene loader read their views (settable by tests).
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // --- loop ------------------------------------------------------------------------------------------------

        // Loads a scene and runs one frame (the scene is created at the start of that frame).
        public static void Start(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
            Frame();
        }

        // Runs whole frames covering the given seconds (at least one when seconds > 0); stops early when quit is requested.
        public static void Step(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            if (seconds > 0f && frames < 1)
            {
                frames = 1;
            }
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        // One frame: time -> scene load -> Posted -> Start -> FixedUpdate -> BeforeUpdate -> Start -> Update ->
        // coroutines/Invoke -> AfterUpdate -> LateUpdate -> destroys (Unity's "after Update, before rendering", so a
        // coroutine of an object destroyed this frame never resumes at WaitForEndOfFrame) -> WaitForEndOfFrame -> destroys.
        public static void Frame()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Engine.Frame called from inside a frame.");
            }
            inFrame = true;
            try
            {
                Time.standInFrameCount++;
                Time.standInUnscaledDeltaTime = FrameTime;
                Time.standInDeltaTime = FrameTime * Time.timeScale;
                Time.standInTime += Time.standInDeltaTime;
                Time.standInUnscaledTime += FrameTime;

                SceneManager.StandInProcessPending();
                RunPosted();
                Lifecycle.RunStarts();
                RunFixedSteps();
                RunHook(BeforeUpdate);
                Lifecycle.RunStarts();
                Lifecycle.Broadcast("Update");
                Scheduler.RunFrame();
                RunHook(AfterUpdate);
                Lifecycle.Broadcast("LateUpdate");
                Lifecycle.ProcessDestroys();
                Scheduler.RunEndOfFrame();
                Lifecycle.ProcessDestroys();
            }
            finally
            {
                inFrame = false;
            }
        }

        private static void RunFixedSteps()
        {
            double step = Time.fixedDeltaTime;
            int guard = 0;
            while (Time.standInFixedTime + step <= Time.standInTime + 1e-7 && guard < 100)
            {
                guard++;
                Time.standInFixedTime += step;
                Time.standInInFixedStep = true;
                try
                {
                    Lifecycle.Broadcast("FixedUpdate");
                    Scheduler.RunFixedStep();
                }
                finally
                {
                    Time.standInInFixedStep = false;
                }
            }
            if (guard >= 100)
            {
                Time.standInFixedTime = Time.standInTime;
            }
        }

        private static void RunHook(Action hook)
        {
            if (hook == null)
            {
                return;
            }
            foreach (Delegate d in hook.GetInvocationList())
            {
                try
                {
                    ((Action)d)();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        // Runs the action at the start of the next frame.
        public static void Post(Action action)
        {
            if (action != null)
            {
                posted.Add(action);
            }
        }

        private static void RunPosted()
        {
            if (posted.Count == 0)
            {
                return;
            }
            Action[] now = posted.ToArray();
            posted.Clear();
            foreach (Action a in now)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        // Destroys everything and clears scenes, time, resources and posted actions, then raises Resetting.
        public static void Reset()
        {
            Lifecycle.DestroyEverything();
            Scheduler.Clear();
            posted.Clear();
            SceneManager.StandInReset();
            Resources.StandInReset();
            Lifecycle.Clear();
            Time.StandInReset();
            QuitRequested = false;
            inFrame = false;
            RunHook(Resetting);
        }

        // Sends OnApplicationQuit to every active component (the host calls it when it stops).
        public static void ApplicationQuit()
        {
            Lifecycle.Broadcast("OnApplicationQuit");
        }

        // The app goes to the background for the given seconds: OnApplicationPause(true), real time passes with no
        // frame, then OnApplicationPause(false).
        public static void Background(float seconds)
        {
            Lifecycle.Broadcast("OnApplicationPause", true);
            Time.standInUnscaledTime += seconds;
            Lifecycle.Broadcast("OnApplicationPause", false);
        }

        // Prints an exception as Unity's console does; the frame goes on.
        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Console.WriteLine(e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        // --- finding and showing ---------------------------------------------------------------------------------

        // "Root/Child/..." among the loaded scenes' roots and DontDestroyOnLoad: the first active match, else any match.
        // A segment "name#k" picks the k-th (from 0) of the same-named siblings, as `show` numbers them.
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string[] parts = path.Trim('/').Split('/');
            GameObject anyMatch = null;
            List<Transform> roots = new List<Transform>();
            foreach (GameObject root in Lifecycle.Roots())
            {
                roots.Add(root.transform);
            }
            return FindAmong(roots, parts, 0, ref anyMatch) ?? anyMatch;
        }

        private static GameObject FindAmong(List<Transform> candidates, string[] parts, int index, ref GameObject anyMatch)
        {
            string name = parts[index];
            int wanted = -1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int k))
            {
                name = name.Substring(0, hash);
                wanted = k;
            }
            int seen = 0;
            foreach (Transform t in candidates)
            {
                if (t.standInGameObject.standInPlaceholder || t.name != name || (wanted >= 0 && seen++ != wanted))
                {
                    continue;
                }
                if (index + 1 == parts.Length)
                {
                    if (t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                    anyMatch = anyMatch ?? t.gameObject;
                    continue;
                }
                GameObject found = FindAmong(new List<Transform>(t.standInChildren), parts, index + 1, ref anyMatch);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // The active hierarchy under path (all roots if null), indented, with what the Describers say of each component.
        public static string Show(string path = null)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                foreach (GameObject root in Lifecycle.Roots())
                {
                    if (!root.standInPlaceholder && root.activeInHierarchy)
                    {
                        ShowObject(root, 0, sb);
                    }
                }
            }
            else
            {
                GameObject go = Find(path);
                if (go == null)
                {
                    sb.AppendLine("(not found: " + path + ")");
                }
                else if (!go.activeInHierarchy)
                {
                    sb.AppendLine(go.name + " (inactive)");
                }
                else
                {
                    ShowObject(go, 0, sb);
                }
            }
            return sb.ToString();
        }

        private static void ShowObject(GameObject go, int depth, StringBuilder sb, int sameNameIndex = -1)
        {
            sb.Append(' ', depth * 2);
            sb.Append(go.name);
            if (sameNameIndex >= 0)
            {
                sb.Append('#').Append(sameNameIndex);
            }
            foreach (Component c in go.standInComponents.ToArray())
            {
                if (c.standInDestroyed)
                {
                    continue;
                }
                foreach (Func<Component, string> describe in Describers)
                {
                    string text = null;
                    try
                    {
                        text = describe(c);
                    }
                    catch (Exception e)
                    {
                        text = "(" + e.GetType().Name + ")";
                    }
                    if (!string.IsNullOrEmpty(text))
                    {
                        sb.Append("  ");
                        sb.Append(text);
                    }
                }
            }
            sb.AppendLine();
            List<Transform> children = go.transform.standInChildren.FindAll(t => !t.standInGameObject.standInPlaceholder);
            for (int i = 0; i < children.Count; i++)
            {
                GameObject c = children[i].standInGameObject;
                if (c.activeInHierarchy)
                {
                    bool shared = children.Exists(t => t != children[i] && t.name == c.name);
                    int index = children.FindAll(t => t.name == c.name).IndexOf(children[i]);
                    ShowObject(c, depth + 1, sb, shared ? index : -1);
                }
            }
        }
    }
}
