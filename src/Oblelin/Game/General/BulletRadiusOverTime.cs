/*
 * Scales a projectile over m_duration seconds from the moment it is enabled. Elapsed time goes
 * through a curve, and the result interpolates the transform scale between the start and end
 * scales. The scale can optionally be mirrored into the bullet model's collision radius and into a
 * float parameter on a visual effect.
 */
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using UnityEngine;

namespace Oblelin.Game.General
{
    public class BulletRadiusOverTime : MonoBehaviour
    {
        [SerializeField]
        private bool m_transformOnly;

        [SerializeField]
        private Vector3 m_startScale;

        [SerializeField]
        private Vector3 m_endScale;

        [SerializeField]
        private AnimationCurve m_curve;

        [SerializeField]
        private bool m_controlVFX;

        [SerializeField]
        private RangeFloat m_vfxRange;

        [SerializeField]
        private float m_duration = 1;

        [SerializeField]
        private UnityEngine.VFX.VisualEffect m_vfx;

        [SerializeField]
        private string m_sizeParameter;

        [SerializeField]
        private BulletV2Model m_bullet;

        private float m_time;
        private int m_sizeID;

        private void Awake()
        {
            if (m_controlVFX)
            {
                // The property ID is resolved only when VFX control is on at Awake, so
                // m_sizeParameter must be set by then.
                m_sizeID = Shader.PropertyToID(m_sizeParameter);
            }
        }

        private void OnEnable()
        {
            // Resetting time on each enable restarts the growth whenever the object is re-enabled.
            m_time = 0;

            UpdateRadius();
        }

        private void Update()
        {
            // The radius is applied before time advances, so the last applied value uses a time
            // below m_duration and t can stop short of 1.
            if (m_time >= m_duration)
                return;

            UpdateRadius();
            
            m_time += Time.deltaTime;
        }

        private void UpdateRadius()
        {
            // With m_time 0.25 and m_duration 1, t is 0.25 and the curve value at 0.25 drives
            // every interpolation below.
            float t = Mathf.Clamp01(m_time / m_duration);
            float factor = m_curve.Evaluate(t);

            Vector3 scale = Vector3.Lerp(m_startScale, m_endScale, factor);

            transform.localScale = scale;

            if (!m_transformOnly)
            {
                // The collision radius is half the x scale; a scale.x of 2 gives a radius of 1.
                m_bullet.CollisionRadius = scale.x * .5f;
            }

            if (m_controlVFX)
            {
                m_vfx.SetFloat(m_sizeID, Mathf.Lerp(m_vfxRange.Min, m_vfxRange.Max, factor));
            }
        }
    }
}
