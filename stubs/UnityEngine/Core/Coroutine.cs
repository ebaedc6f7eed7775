// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine, stepped by the stand-in's scheduler.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour standInOwner;
        internal IEnumerator standInRoutine;
        internal readonly Stack<IEnumerator> standInStack = new Stack<IEnumerator>();
        internal bool standInFinished;

        // What the coroutine waits for; see UnityEngine.StandIn.Scheduler.
        internal object standInWait;
        internal int standInWaitFrame;
        internal double standInWaitUntil;
        internal long standInWaitFixedStep;
        internal bool standInWaitEndOfFrameNext;

        internal Coroutine()
        {
        }
    }
}
