/*
 * Scales damage by a curve of how far the target is from the damage source's object; sources that
 * are not MonoBehaviours are left unscaled.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    [Serializable]
    public class DistanceDamageAffect : BaseDamageAffect
    {
        [SerializeField] private AnimationCurve m_damageCurve;
        [SerializeField] private float m_maxDistance;

        public override void Affect(DamageHandler damageHandler)
        {
            MonoBehaviour ownerMono = damageHandler.DamageSource as MonoBehaviour;
            if (ownerMono == null)
            {
                return;
            }

            Vector3 targetPosition = damageHandler.Damageable.transform.position;
            Vector3 ownerPosition = ownerMono.transform.position;
            
            var distance = Vector3.Distance(targetPosition, ownerPosition);
            if (distance > m_maxDistance)
            {
                distance = m_maxDistance;
            }

            // Distance is clamped and then normalised: with maxDistance 20, a target 5 away
            // samples the curve at 0.25 and one 30 away samples it at 1.
            var multiplier = m_damageCurve.Evaluate(distance / m_maxDistance);

            damageHandler.ApplyDamageMultiplier(multiplier);
        }

        public override BaseDamageAffect GetCopy()
        {
            // AnimationCurve is a class, so the copy shares the same curve object.
            return new DistanceDamageAffect()
            {
                m_damageCurve = m_damageCurve,
                m_maxDistance = m_maxDistance
            };
        }
    }
}
