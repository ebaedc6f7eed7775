// Stand-in for UnityEngine.Texture (Unity engine): a texture asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
