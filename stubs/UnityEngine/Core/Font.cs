// Stand-in for UnityEngine.Font (Unity engine): a font asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
