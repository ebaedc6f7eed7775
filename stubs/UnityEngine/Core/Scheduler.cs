// Part of the Unity engine stand-in: runs coroutines and Invoke at their points of the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Scheduler
    {
        private enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public bool done;
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static long fixedSteps;
        private static bool inEndOfFrame;

        internal static void Clear()
        {
            foreach (Coroutine c in running)
            {
                c.standInFinished = true;
            }
            running.Clear();
            invokes.Clear();
            fixedSteps = 0;
            inEndOfFrame = false;
        }

        // --- coroutines ------------------------------------------------------------------------------------------

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (owner.standInDestroyed || owner.standInGameObject == null || !owner.standInGameObject.activeInHierarchy)
            {
                string n = owner.standInGameObject != null ? owner.standInGameObject.name : owner.GetType().Name;
                Debug.LogError("Coroutine couldn't be started because the the game object '" + n + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.standInOwner = owner;
            co.standInRoutine = routine;
            co.standInStack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        private static void Finish(Coroutine co)
        {
            co.standInFinished = true;
            co.standInStack.Clear();
            co.standInWait = null;
        }

        // Runs the coroutine until its next wait (nested enumerators run inline, as a nested coroutine does).
        private static void Step(Coroutine co)
        {
            while (!co.standInFinished)
            {
                if (co.standInStack.Count == 0)
                {
                    Finish(co);
                    ResumeWaitersOf(co);
                    return;
                }
                IEnumerator top = co.standInStack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.standInFinished)
                {
                    return;
                }
                if (!moved)
                {
                    if (co.standInStack.Count > 0 && co.standInStack.Peek() == top)
                    {
                        co.standInStack.Pop();
                    }
                    continue;
                }
                object yielded = top.Current;
                co.standInWaitFrame = Time.standInFrameCount;
                co.standInWaitEndOfFrameNext = inEndOfFrame;
                if (yielded is IEnumerator nested)
                {
                    // Includes CustomYieldInstruction (WaitUntil, WaitForSecondsRealtime): MoveNext is keepWaiting.
                    co.standInStack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds wfs)
                {
                    co.standInWait = WaitKind.Seconds;
                    co.standInWaitUntil = Time.standInTime + wfs.standInSeconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co.standInWait = WaitKind.EndOfFrame;
                }
                else if (yielded is WaitForFixedUpdate)
                {
                    co.standInWait = WaitKind.FixedUpdate;
                    co.standInWaitFixedStep = fixedSteps;
                }
                else if (yielded is Coroutine other)
                {
                    co.standInWait = other;
                }
                else if (yielded is AsyncOperation op)
                {
                    co.standInWait = op;
                }
                else
                {
                    co.standInWait = WaitKind.NextFrame;
                }
                return;
            }
        }

        // A coroutine yielding another one goes on in the same frame as that one ends (outside the end-of-frame phase).
        private static void ResumeWaitersOf(Coroutine done)
        {
            if (inEndOfFrame)
            {
                return;
            }
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.standInFinished && ReferenceEquals(co.standInWait, done) && OwnerAlive(co))
                {
                    Step(co);
                }
            }
        }

        private static bool OwnerAlive(Coroutine co)
        {
            MonoBehaviour owner = co.standInOwner;
            return !owner.standInDestroyed && owner.standInGameObject != null && owner.standInGameObject.activeInHierarchy;
        }

        private static bool Ready(Coroutine co)
        {
            int frame = Time.standInFrameCount;
            object wait = co.standInWait;
            if (wait is WaitKind kind)
            {
                switch (kind)
                {
                    case WaitKind.NextFrame:
                        return frame > co.standInWaitFrame;
                    case WaitKind.Seconds:
                        return frame > co.standInWaitFrame && Time.standInTime + 1e-5 >= co.standInWaitUntil;
                    default:
                        return false;
                }
            }
            if (wait is Coroutine other)
            {
                return other.standInFinished;
            }
            if (wait is AsyncOperation op)
            {
                return op.isDone && frame > co.standInWaitFrame;
            }
            return frame > co.standInWaitFrame;
        }

        private static void Compact()
        {
            running.RemoveAll(c => c.standInFinished);
        }

        // After Update: coroutines whose wait is over, then due Invokes.
        internal static void RunFrame()
        {
            Compact();
            foreach (Coroutine co in running.ToArray())
            {
                if (co.standInFinished)
                {
                    continue;
                }
                if (!OwnerAlive(co))
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co))
                {
                    Step(co);
                }
            }
            RunInvokes();
        }

        internal static void RunEndOfFrame()
        {
            inEndOfFrame = true;
            try
            {
                int frame = Time.standInFrameCount;
                foreach (Coroutine co in running.ToArray())
                {
                    if (co.standInFinished || !(co.standInWait is WaitKind kind) || kind != WaitKind.EndOfFrame)
                    {
                        continue;
                    }
                    if (!OwnerAlive(co))
                    {
                        Finish(co);
                        continue;
                    }
                    bool ready = co.standInWaitEndOfFrameNext ? frame > co.standInWaitFrame : frame >= co.standInWaitFrame;
                    if (ready)
                    {
                        Step(co);
                    }
                }
            }
            finally
            {
                inEndOfFrame = false;
            }
        }

        internal static void RunFixedStep()
        {
            long current = ++fixedSteps;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.standInFinished || !(co.standInWait is WaitKind kind) || kind != WaitKind.FixedUpdate)
                {
                    continue;
                }
                if (!OwnerAlive(co))
                {
                    Finish(co);
                    continue;
                }
                if (co.standInWaitFixedStep < current)
                {
                    Step(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return;
            }
            foreach (Coroutine co in running)
            {
                if (!co.standInFinished && ReferenceEquals(co.standInOwner, owner) && co.standInRoutine == routine)
                {
                    Finish(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null)
            {
                Debug.LogError("StopCoroutine: the coroutine is null.");
                return;
            }
            if (ReferenceEquals(routine.standInOwner, owner))
            {
                Finish(routine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (!co.standInFinished && ReferenceEquals(co.standInOwner, owner))
                {
                    Finish(co);
                }
            }
        }

        // --- Invoke ----------------------------------------------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.standInTime + Math.Max(0f, delay) });
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.done)
                {
                    continue;
                }
                if (entry.owner.standInDestroyed)
                {
                    entry.done = true;
                    continue;
                }
                if (Time.standInTime + 1e-5 < entry.due)
                {
                    continue;
                }
                entry.done = true;
                if (!Messages.Call(entry.owner, entry.method))
                {
                    Debug.LogError("Trying to Invoke method: " + entry.owner.GetType().Name + "." + entry.method + " couldn't be called.");
                }
            }
            invokes.RemoveAll(e => e.done);
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            foreach (InvokeEntry entry in invokes)
            {
                if (ReferenceEquals(entry.owner, owner))
                {
                    entry.done = true;
                }
            }
        }
    }
}
