/*
 * Fills a damageable's current health to its max. Subclasses reach the same damageable through
 * Damageable and replace Run with their own max-health rules.
 */
using System;
using Oblelin.Game.AI;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class ReviveTriggerAction : BaseTriggerAction
    {
        [SerializeField] private BaseDamageable m_damageable;

        protected BaseDamageable Damageable => m_damageable;
        
        public override bool Run(Trigger trigger)
        {
            m_damageable.HealthLogic.Value = m_damageable.HealthLogic.MaxValue;

            return false;
        }
    }
}
