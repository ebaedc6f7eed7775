// Stand-in for UnityEngine.ParticleSystemRenderer (Unity engine): the Renderer that sits next to a ParticleSystem.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
