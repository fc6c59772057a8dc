/*
 * A damage affect that scales the handler's damage by a configured non-negative multiplier. The
 * default of 1 leaves damage unchanged, and GetCopy carries only the multiplier.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.AI.Scripts
{
    [System.Serializable]
    public class DamageMultiplierAffect : BaseDamageAffect
    {
        public override BaseDamageAffect GetCopy() => new DamageMultiplierAffect
        {
            m_multiplier = m_multiplier,
        };
        
        [SerializeField]
        [Min(0)]
        private float m_multiplier = 1;
        
        public override void Affect(DamageHandler damageHandler)
        {
            damageHandler.ApplyDamageMultiplier(m_multiplier);
        }
    }
}
