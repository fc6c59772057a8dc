// Stand-in for UnityEngine.ParticleSystemRenderer: draws particles; nothing is drawn.
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
