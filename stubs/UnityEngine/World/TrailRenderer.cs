// Stand-in for UnityEngine.TrailRenderer (Unity engine): only the Renderer state.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}
