// Stand-in for UnityEngine.AnimatorClipInfo (Unity engine).
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
    }
}
