/*
 * A damage affect that sets the final damage to zero for a hit that would use up all of the
 * target's health plus shield. It acts only while the target has a morale buff, and it then raises
 * AffectActivated.
 */
using System;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;
namespace Game.AI.Scripts
{
    [Serializable]
    public class CharacterShieldDamageAffect : BaseDamageAffect
    {
        public Action AffectActivated;

        public override void Affect(DamageHandler damageHandler)
        {
            Oblelin.Game.AI.BaseDamageable player = damageHandler.Damageable;
            if (!SkillUtils.HasMoraleBuff(player))
            {
                return;
            }
            
            float totalHealth = player.Health + player.Shield;
            
            // Equality counts: with health 40 and shield 10, a 50-damage hit is reduced to 0.
            if (damageHandler.Damage >= totalHealth)
            {
                damageHandler.ApplyFinalDamage(0);
                AffectActivated?.Invoke();
            }
        }

        public override BaseDamageAffect GetCopy() => new CharacterShieldDamageAffect();
    }
}
