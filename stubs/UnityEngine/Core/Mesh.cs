// Stand-in for UnityEngine.Mesh (Unity engine): a mesh asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
