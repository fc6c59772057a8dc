// Stand-in for UnityEngine.ParticleSystem: a particle effect; keeps its state, nothing is simulated.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
    }
}
