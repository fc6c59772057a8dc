using System;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using General.DataStructures;

namespace Game.Combat.Scripts.Weapons_New
{
    /// <summary>
    /// Final affect of the hyper cube artifact: a hit that would take all of the owner's health
    /// and shield is cut to zero, and AffectActivated fires so the skill can answer it.
    /// </summary>
    [Serializable]
    public class HyperCubeArtifactDamageAffect : BaseDamageAffect
    {
        public Action AffectActivated;

        public MapNullable<BaseCharacterLogic> Owner { get; set; }
        public Func<DamageHandler> GetDamageHandler { get; set; }

        public override void Affect(DamageHandler damageHandler)
        {
            BaseDamageable damageable = damageHandler.Damageable;
            if (damageHandler.IsIgnored || damageHandler.Damage < damageable.Health + damageable.Shield)
            {
                return;
            }

            damageHandler.ApplyFinalDamage(0);
            AffectActivated?.Invoke();
        }

        public override BaseDamageAffect GetCopy() => new HyperCubeArtifactDamageAffect();
    }
}
