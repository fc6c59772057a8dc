using System.Collections;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Rail controller that does a single burst then deactivates
    /// </summary>
    public class SingleBurstRailController : BaseRailController
    {
        /// <summary>
        /// Initial activation delay.
        /// </summary>
        [SerializeField]
        private float m_activationDelay = 2f;

        /// <summary>
        /// Delay before the burst animation.
        /// </summary>
        [SerializeField]
        private float m_preBurstDelay = 0.1f;

        /// <summary>
        /// Delay after the burst animation.
        /// </summary>
        [SerializeField]
        private float m_postBurstDelay = 1.4f;

        /// <summary>
        /// Starts the delayed activation, giving the player time to react
        /// </summary>
        public override void Init()
        {
            // Nothing happens until the activation delay passes, so the player can react.
            StartCoroutine(DoDelayedActivate());
        }

        /// <summary>
        /// Activate beam source
        /// </summary>
        /// <returns></returns>
        private IEnumerator DoDelayedActivate()
        {
            // With the defaults the timeline is 2 s to activate, 0.1 s to burst and 1.4 s more to
            // deactivate: 3.5 s in all.
            yield return new WaitForSeconds(m_activationDelay);
            m_damageSource.Activate();
            StartCoroutine(DoDelayedBurst());
        }

        /// <summary>
        /// Do firework animation at the specified delay.
        /// </summary>
        private IEnumerator DoDelayedBurst()
        {
            yield return new WaitForSeconds(m_preBurstDelay);
            m_damageSource.Burst();
            // Runs the release inline, so the whole sequence stops together if the object's
            // coroutines are stopped.
            yield return DoDelayedRelease();
        }

        /// <summary>
        /// Deactivates the damage source after the post burst delay.
        /// </summary>
        /// <returns></returns>
        private IEnumerator DoDelayedRelease()
        {
            yield return new WaitForSeconds(m_postBurstDelay);
            m_damageSource.Deactivate(true);
        }
    }
}
