/*
 * Animates a decal's projected size over m_lifetime seconds from enable. The size is the base
 * controller's current size multiplied component-wise by a factor that moves linearly from the
 * start factor to the end factor.
 */
using UnityEngine;

namespace Oblelin.Game.General
{
    public class ScaleOverTimeDecalController : DecalController
    {
        [SerializeField]
        private Vector2 m_startScaleFactor = new Vector2(0, 0);

        [SerializeField]
        private Vector2 m_endScaleFactor = new Vector2(1, 1);

        [SerializeField]
        private float m_lifetime = 1;

        [SerializeField]
        private AnimationCurve m_curve;

        private Vector2 m_currentScaleFactor;
        private float m_startTime;
        private float m_endTime;

        protected override void OnEnable()
        {
            base.OnEnable();

            m_currentScaleFactor = m_startScaleFactor;
            UpdateProjectorSize();

            m_startTime = Time.time;
            m_endTime = m_startTime + m_lifetime;
        }

        protected override void Update()
        {
            base.Update();

            // InverseLerp clamps to 0..1, so after the lifetime the factor holds at the end value;
            // with start 10, end 11 and time 10.25, t is 0.25.
            float t = Mathf.InverseLerp(m_startTime, m_endTime, Time.time);
            m_currentScaleFactor = Vector2.Lerp(m_startScaleFactor, m_endScaleFactor, t);
            UpdateProjectorSize();
        }

        protected override void UpdateProjectorSize()
        {
            // The product is component-wise; a factor of (0.5,0.5) on a size of (4,6) projects
            // (2,3), and a base Resize during the animation keeps the current factor.
            SetProjectorSize(m_currentScaleFactor * m_currentDecalSize);
        }
    }
}
