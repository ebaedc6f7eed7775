// Stand-in for UnityEngine.CustomYieldInstruction and its built-in kinds WaitUntil, WaitForSecondsRealtime (Unity engine).
using System;
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double waitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0)
                {
                    waitUntil = Time.standInUnscaledTime + waitTime;
                }
                if (Time.standInUnscaledTime + 1e-6 >= waitUntil)
                {
                    waitUntil = -1;
                    return false;
                }
                return true;
            }
        }

        public override void Reset()
        {
            waitUntil = -1;
        }
    }
}
