/*
 * Fades out a body's chunks once the body is activated. Fully static bodies are first made
 * dynamic; then, for static, dead or static-free bodies, all colliders are disabled and the chunks
 * are scaled along a curve each fixed step until the duration runs out, after which the body is
 * released.
 */
using Oblelin.Engine.AnimationCurves;
using System.Collections;
using UnityEngine;

namespace Fracturing
{
   public class DRigidBodyDisolve : DRigidBodyEventsHandler
   {
      #region Constants
      private static readonly WaitForFixedUpdate WAIT_FOR_UPDATE = new WaitForFixedUpdate();
      #endregion
      #region Private Fields
      [SerializeField] private NormalizedCurve m_scaleCurve;
      [SerializeField] private float m_duration;

      /// <summary>
      /// The configured duration is kept here because m_duration counts down during a fade and is
      /// restored from this value afterwards.
      /// </summary>
      private float m_initialDuration;
      #endregion
      #region Monobehaviour Methods
      protected override void Awake()
      {
         base.Awake();
         m_initialDuration = m_duration;
      }
      #endregion
      #region Private Methods
      /// <summary>
      /// Clears the flag on the DChunk components themselves, so those chunks stay non-static in
      /// any body built from them later.
      /// </summary>
      private void DisableStatic()
      {
         for (int length = RigidBody.Children.Count, i = 0; i < length; i++)
            RigidBody.Children[i].Chunk.SetIsStatic(false);

         RigidBody.StaticChildCount = 0;
         RigidBody.GetRigidBody().isKinematic = false;
      }

      /// <summary>
      /// Disabling each DCollider removes it from the collider maps, so later hits no longer find
      /// these chunks.
      /// </summary>
      private void DisableDamageables()
      {
         for (int length = RigidBody.Children.Count, i = 0; i < length; i++)
            RigidBody.Children[i].enabled = false;
      }
      #endregion
      #region Event Callbacks
      protected override void OnStaticEvent()
      {
         DisableStatic();
         DisableDamageables();
         StartCoroutine(Disolve());
      }

      protected override void OnNoStaticEvent()
      {
         OnDeadEvent();
      }

      protected override void OnDeadEvent()
      {
         DisableDamageables();
         StartCoroutine(Disolve());
      }

      protected override void OnActivatedEvent()
      {
         
      }
      #endregion
      #region Disolve Methods
      /// <summary>
      /// Waits one fixed step, then each step lowers the remaining time and scales the chunks by
      /// the curve at the elapsed fraction. For example, with 2 s and a 0.02 s step, the first pass
      /// evaluates the curve at 0.01. With a duration of 0 or less, the loop is skipped and the
      /// body is released after two fixed steps.
      /// </summary>
      private IEnumerator Disolve()
      {
         yield return WAIT_FOR_UPDATE;
         
         float durationFactor = 1f / m_initialDuration;
         
         while (m_duration > 0f)
         {
            yield return WAIT_FOR_UPDATE;

            m_duration -= Time.fixedDeltaTime;
            m_duration = Mathf.Clamp(m_duration, 0f, float.MaxValue);

            float percentage = 1f - (m_duration * durationFactor);
            float multiplier = m_scaleCurve.Evaluate(percentage);
            
            for (int length = RigidBody.Children.Count, i = 0; i < length; i++)
            {
               RigidBody.Children[i].transform.localScale = Vector3.one * multiplier;
            }
         }
         
         yield return WAIT_FOR_UPDATE;

         m_duration = m_initialDuration;
         RigidBody.Release();
      }
      #endregion
   }
}
