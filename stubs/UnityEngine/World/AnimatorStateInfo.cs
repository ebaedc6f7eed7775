// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public AnimatorStateInfo(float length)
        {
            this.length = length;
        }

        /// <summary>The state's clip length in seconds.</summary>
        public float length { get; }
    }
}
