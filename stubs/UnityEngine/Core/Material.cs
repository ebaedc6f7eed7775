// Stand-in for UnityEngine.Material (Unity engine): a material asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
