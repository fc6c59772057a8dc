/*
 * Turns a transform toward the first damageable in a trigger area, aiming at that damageable's
 * position plus an offset. Begin picks the target once, so targets entering or leaving the area
 * change nothing until Begin runs again. Run then rotates one step per call, either by a lerp
 * fraction or by a fixed angular speed.
 */
using System;
using Oblelin.Game.AI;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class LookAtTargetTriggerAction : BaseTriggerAction
    {
        [Serializable]
        private enum RotationType
        {
            LERP, FIXED
        }
        [SerializeField] private Vector3 m_offset = Vector3.up;
        [SerializeField] private Transform m_transform;
        [SerializeField] private float m_alpha = 0.25f;
        [SerializeField] private TriggerAreaComponent m_areaComponent;
        [SerializeField] private RotationType m_rotationType;

        private BaseDamageable m_damageable;
        private bool m_hasTarget;

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);

            m_hasTarget = m_areaComponent.Damageables.Count > 0;

            if (!m_hasTarget)
            {
                return;
            }

            m_damageable = m_areaComponent.Damageables[0];
        }

        public override bool Run(Trigger trigger)
        {
            if (!m_hasTarget)
            {
                return false;
            }
            
            // Uses the damageable captured in Begin. The direction is normalized, and world up is
            // the up hint.
            Quaternion rot = Quaternion.LookRotation((m_damageable.transform.position + m_offset - m_transform.position).normalized, Vector3.up);

            switch (m_rotationType)
            {
                case RotationType.LERP:
                    // Here m_alpha is a fraction: 0.25 closes a quarter of the remaining angle
                    // each call, whatever the frame time.
                    m_transform.rotation = Quaternion.Lerp(m_transform.rotation, rot, m_alpha);
                    break;
                case RotationType.FIXED:
                    // Here m_alpha is degrees per second. For example, 90 at 0.02 s per frame
                    // turns at most 1.8 degrees per call.
                    m_transform.rotation = Quaternion.RotateTowards(m_transform.rotation, rot, m_alpha * Time.deltaTime);
                    break;
            }

            
            
            return false;
        }
    }
}
