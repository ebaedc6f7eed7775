// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine): an animator controller asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
