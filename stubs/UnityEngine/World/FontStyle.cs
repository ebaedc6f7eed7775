// Stand-in for UnityEngine.FontStyle (Unity engine).
namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0
    }
}
