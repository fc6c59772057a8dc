/*
 * Revives by setting both max and current health to the owner's max health times m_hpMultiplier.
 * For example, owner max 200 with multiplier 0.5 gives 100 for both.
 */
using System;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class OwnerBasedReviveTriggerAction : ReviveTriggerAction
    {
        [SerializeField] private float m_hpMultiplier;

        public override bool Run(Trigger trigger)
        {
            float maxValue = trigger.Owner.Value.Damageable.HealthLogic.MaxValue * m_hpMultiplier;

            Damageable.HealthLogic.MaxValue = maxValue;
            Damageable.HealthLogic.Value = maxValue;

            return false;
        }
    }
}
