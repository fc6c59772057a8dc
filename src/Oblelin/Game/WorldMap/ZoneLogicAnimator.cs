/*
 * Maps zone visual states (locked, highlight, hidden, planet view) onto bool parameters of the
 * attached Animator, and fires an unlock trigger. Setup fetches the Animator and runs before the
 * setters in ZoneLogic.Setup.
 */
using UnityEngine;

namespace Oblelin.Game.WorldMap
{
    [RequireComponent(typeof(Animator))]
    public class ZoneLogicAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// Parameter names are hashed once, so each call passes an int id instead of hashing a
        /// string.
        /// </summary>
        private static readonly int ZONE_LOCKED_ID = Animator.StringToHash("Locked");
        private static readonly int ZONE_UNLOCKED_TRIGGER_ID = Animator.StringToHash("Unlock");
        private static readonly int ZONE_HIGHLIGHT_ID = Animator.StringToHash("Highlight");
        private static readonly int ZONE_HIDDEN_ID = Animator.StringToHash("Hidden");
        private static readonly int ZONE_PLANET_VIEW_ID = Animator.StringToHash("PlanetView");

        public void Setup()
        {
            m_animator = GetComponent<Animator>();
        }

        public void SetLocked(bool enabled, bool instant)
        {
            Set(ZONE_LOCKED_ID, enabled, instant);
        }

        public void SetHighlight(bool enabled,bool instant)
        {
            Set(ZONE_HIGHLIGHT_ID, enabled, instant);
        }

        public void SetHidden(bool enabled, bool instant)
        {
            Set(ZONE_HIDDEN_ID, enabled, instant);
        }

        public void SetPlanetView(bool enabled, bool instant)
        {
            Set(ZONE_PLANET_VIEW_ID, enabled, instant);
        }

        /// <summary>
        /// With instant, the animator is advanced by ten seconds in one step, so transitions finish
        /// before the frame is drawn. A transition longer than that would still be in progress.
        /// </summary>
        private void Set(int parameter, bool value, bool instant)
        {
            m_animator.SetBool(parameter, value);
            if (instant)
            {
                m_animator.Update(10);//Maximum delta time allowed
            }
        }

        /// <summary>
        /// A trigger rather than a bool, so it fires once, separately from the Locked state.
        /// </summary>
        public void PlayUnlocked()
        {
            m_animator.SetTrigger(ZONE_UNLOCKED_TRIGGER_ID);
        }
    }
}
