// Stand-in for UnityEngine.Texture2D (Unity engine): a 2D texture asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
    }
}
