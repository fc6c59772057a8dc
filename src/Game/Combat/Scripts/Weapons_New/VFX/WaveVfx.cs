using General.DataStructures;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    /// <summary>
    /// Represents a vfx script for the wave attack
    /// </summary>
    public class WaveVfx : MonoBehaviour
    {
        [SerializeField] private VisualEffect m_visualEffect;
        /// <summary>
        /// Radius is written to the graph property named Size.
        /// </summary>
        private static readonly int RADIUS_SIZE = Shader.PropertyToID("Size");
        public VisualEffect VisualEffect => m_visualEffect;

        public bool IsPlaying { get; private set; }

        private void Awake()
        {
            // Stopped on Awake so the wave does not play until Play is called.
            VisualEffect.Stop();
        }

        public void Play()
        {
            IsPlaying = true;
            VisualEffect.Play();
        }

        public void Stop()
        {
            IsPlaying = false;
            VisualEffect.Stop();
        }

        /// <summary>
        /// Sets the radius of the wave vfx
        /// </summary>
        public void SetRadius(float radius)
        {
            VisualEffect.SetFloat(RADIUS_SIZE, radius);
        }
    }
}
