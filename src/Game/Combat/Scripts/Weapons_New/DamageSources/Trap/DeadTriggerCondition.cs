/*
 * Passes while a configured damageable reports itself dead. The trigger argument is ignored.
 */
using System;
using Oblelin.Game.AI;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class DeadTriggerCondition : BaseTriggerCondition
    {
        [SerializeField] private BaseDamageable m_damageable;
        
        public override bool Check(Trigger trigger)
        {
            return m_damageable.IsDead;
        }
    }
}
