// Stand-in for UnityEngine.Shader (Unity engine): a shader asset; no art ships, so it is a blank placeholder named after its path.
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
