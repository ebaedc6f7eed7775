// Stand-in for UnityEngine.Advertisements.ShowOptions and ShowResult (Unity Ads 3.x legacy API).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
