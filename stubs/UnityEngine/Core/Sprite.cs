// Stand-in for UnityEngine.Sprite (Unity engine): a sprite asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
