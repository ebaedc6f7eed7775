// Stand-in for UnityEngine.AsyncOperation and ResourceRequest (Unity engine): loads that finish on a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool standInDone;
        private bool activation = true;

        public bool isDone
        {
            get { return standInDone; }
        }

        public bool allowSceneActivation
        {
            get { return activation; }
            set { activation = value; }
        }

        /// <summary>
        /// A handler added after completion never runs here; Unity calls it at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void StandInComplete()
        {
            if (standInDone)
            {
                return;
            }
            standInDone = true;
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
