// Stand-in for UnityEngine.ParticleSystem: a particle effect; it keeps its main settings; Play and Stop keep nothing, nothing is simulated, so no particle is ever alive.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public MainModule main { get; } = new MainModule();

        public void Play() { }
        public void Stop() { }
        public bool IsAlive() => false;

        public sealed class MainModule
        {
            public bool loop { get; set; }
        }
    }
}
