// Stand-in for Firebase.FirebaseApp and Firebase.DependencyStatus (Firebase Unity SDK): the dependency check always finds everything available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        private FirebaseApp()
        {
        }

        /// <summary>An already completed task with Available (its ContinueWith runs on a worker thread, as in Unity).</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
