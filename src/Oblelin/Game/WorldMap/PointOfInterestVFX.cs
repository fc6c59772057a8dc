/*
 * Wraps a VisualEffect and exposes two controls: an intensity that scales the effect's starting
 * color, and direct access to its Scale property.
 */
namespace Oblelin.Game.WorldMap
{
    using UnityEngine;
    using UnityEngine.VFX;

    public class PointOfInterestVFX : MonoBehaviour
    {
        private static readonly int COLOR_ID = Shader.PropertyToID("Color");
        private static readonly int SCALE_ID = Shader.PropertyToID("Scale");

        [SerializeField]
        private VisualEffect m_vfx;

        public float Intensity
        {
            get => m_intensity;
            set
            {
                m_intensity = value;
                // Color times a float scales all four channels, alpha included; for example, a
                // base of (1, 0.5, 0, 1) at intensity 0.5 becomes (0.5, 0.25, 0, 0.5).
                m_vfx.SetVector4(COLOR_ID, m_baseColor * m_intensity);
            }
        }
        private float m_intensity = 1f;

        public Vector3 Scale
        {
            get => m_vfx.GetVector3(SCALE_ID);
            set => m_vfx.SetVector3(SCALE_ID, value);
        }

        private Color m_baseColor;

        private void Awake()
        {
            // The starting color is captured once here and serves as the base that every later
            // Intensity value multiplies.
            m_baseColor = m_vfx.GetVector4(COLOR_ID);
        }
    }
}
