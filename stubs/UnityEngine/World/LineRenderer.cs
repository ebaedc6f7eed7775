// Stand-in for UnityEngine.LineRenderer (Unity engine): only the Renderer state.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
    }
}
