/*
 * Plays a one-shot beam from this object. Enable starts a coroutine that passes the shot's length
 * to a VisualEffect and animates a two-point LineRenderer from curves over m_duration. It then
 * destroys the line and waits out the longer effect duration before destroying the whole object.
 * Only the distance to the target is used: the line is built along Vector3.forward, so this
 * object's orientation decides where the beam points.
 */
using System.Collections;
using Oblelin.Engine.AnimationCurves;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    /// <summary>
    /// Script for displaying the VFX of a projectile shot
    /// </summary>
    public class RayVFX : MonoBehaviour
    {
        [SerializeField] private VisualEffect m_visualEffect;
        [SerializeField] private LineRenderer m_lineRenderer;
        /// <summary>
        /// Applied once as the line's width profile; the animated m_widthCurve then scales it
        /// through widthMultiplier.
        /// </summary>
        [SerializeField] private AnimationCurve m_widthOverrideCurve = AnimationCurve.Constant(0f, 1f, 1f);
        /// <summary>
        /// The longer of the two durations, counted from the start of the shot, decides when the
        /// object is destroyed.
        /// </summary>
        [SerializeField] private float m_visualEffectDurationA;
        [SerializeField] private float m_visualEffectDurationB;
        [SerializeField] private float m_duration;
        [SerializeField] private NormalizedCurve m_widthCurve;
        [SerializeField] private NormalizedCurve m_headPositionCurve;
        [SerializeField] private NormalizedCurve m_tailPositionCurve;

        public void Enable(Vector3 targetPosition)
        {
            // Each call starts its own coroutine, and the first one to finish destroys the object.
            StartCoroutine(Play(targetPosition));
        }

        /// <summary>
        /// Procedure for displaying shot visual effects
        /// </summary>
        /// <param name="targetPosition">Target position</param>
        /// <returns>Typed wait value for a coroutine</returns>
        private IEnumerator Play(Vector3 targetPosition)
        {
            var startPosition = transform.position;
            var direction = targetPosition - startPosition;
            float distance = direction.magnitude;
            Vector3 endPosition = Vector3.forward * distance;

            float duration = 0f;
            // Multiplying by this reciprocal turns elapsed time into a 0 to 1 ratio; with
            // m_duration 0.5, 0.25 seconds gives 0.5.
            float factor = 1f / m_duration;

            m_visualEffect.SetFloat("duration_a", m_visualEffectDurationA);
            m_visualEffect.SetFloat("duration_b", m_visualEffectDurationB);
            m_visualEffect.SetFloat("length", distance);
            m_visualEffect.SetFloat("center", distance * 0.5f);
            
            m_visualEffect.Play();
            
            m_lineRenderer.SetPosition(0, Vector3.zero);
            m_lineRenderer.SetPosition(1, Vector3.zero);

            m_lineRenderer.widthCurve = m_widthOverrideCurve;

            // The loop runs while elapsed time is at most m_duration, so the last frame can sample
            // the curves slightly past 1.
            while (duration <= m_duration)
            {
                duration += Time.deltaTime;
                duration = Mathf.Clamp(duration, 0f, duration);

                float ratio = duration * factor;

                float headPosition = m_headPositionCurve.Evaluate(ratio);
                float tailPosition = m_tailPositionCurve.Evaluate(ratio);
                float width = m_widthCurve.Evaluate(ratio);

                // The curves give fractions of the beam length: head at 1 and tail at 0 draw the
                // full beam, and both at 1 collapse it at the far end.
                var head = Vector3.Lerp(Vector3.zero, endPosition, headPosition);
                var tail = Vector3.Lerp(Vector3.zero, endPosition, tailPosition);

                m_lineRenderer.widthMultiplier = width;
                m_lineRenderer.SetPosition(0, tail);
                m_lineRenderer.SetPosition(1, head);

                yield return null;
            }
            
            Destroy(m_lineRenderer);

            // Elapsed time carries over from the beam loop, so with m_duration 0.3 and durations
            // of 1 and 0.5, the object lives about one second in total.
            float visualEffectDuration = Mathf.Max(m_visualEffectDurationA, m_visualEffectDurationB);
            
            while (duration <= visualEffectDuration)
            {
                duration += Time.deltaTime;
                yield return null;
            }

            Destroy(gameObject);
        }
    }
}
