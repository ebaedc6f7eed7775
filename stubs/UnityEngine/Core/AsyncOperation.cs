// Stand-in for UnityEngine.AsyncOperation and ResourceRequest (Unity engine): loads that finish on a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool standInDone;
        internal float standInProgress;
        private bool activation = true;

        // Run by the scene loader when allowSceneActivation turns true while the load is waiting.
        internal Action standInOnActivationAllowed;

        public bool isDone
        {
            get { return standInDone; }
        }

        public float progress
        {
            get { return standInDone ? 1f : standInProgress; }
        }

        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get { return activation; }
            set
            {
                bool was = activation;
                activation = value;
                if (value && !was && standInOnActivationAllowed != null)
                {
                    standInOnActivationAllowed();
                }
            }
        }

        public event Action<AsyncOperation> completed;

        internal void StandInComplete()
        {
            if (standInDone)
            {
                return;
            }
            standInDone = true;
            standInProgress = 1f;
            completed?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object standInAsset;

        public Object asset
        {
            get { return standInAsset; }
        }
    }
}
