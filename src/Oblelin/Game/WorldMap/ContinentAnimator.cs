/*
 * Tweens the object's local scale between a configured raised scale and the scale captured at
 * setup. Setup must run first so the original scale is recorded. Up and Down both go through Play,
 * which kills any running tween and starts a new one from the current scale, so quick switching
 * never leaves two tweens fighting.
 */
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.WorldMap {
    public class ContinentAnimator : MonoBehaviour {
        //=========================================
        // Instance members

        [SerializeField] private float m_duration = default;
        /// <summary>
        /// Absolute target local scale for Up, not a multiplier of the original scale.
        /// </summary>
        [SerializeField] private Vector3 m_scale = Vector3.one * 1.02f;

        /// <summary>
        /// Stays at Vector3.zero until Setup runs, so calling Down before Setup tweens the scale to
        /// zero.
        /// </summary>
        private Vector3 m_orignalScale = default;
        private Tweener m_tweener = default;

        //=========================================
        // Public members

        public void Setup() {
            m_orignalScale = transform.localScale;
        }

        public void Up() {
            Play(true);
        }

        public void Down() {
            Play(false);
        }

        //=========================================
        // Private members

        private void Play(bool forward) {
            if (m_tweener != null) {
                m_tweener.Kill();
            }

            var value = forward ? m_scale : m_orignalScale;
            // Getter and Setter read and write transform.localScale, so each new tween starts from
            // wherever the killed one stopped.
            m_tweener = DOTween.To(Getter, Setter, value, m_duration);
            m_tweener.Play();
        }

        private Vector3 Getter() {
            return transform.localScale;
        }

        private void Setter(Vector3 value) {
            transform.localScale = value;
        }
    }
}
