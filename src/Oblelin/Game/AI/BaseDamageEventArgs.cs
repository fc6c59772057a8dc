/*
 * Carries the details of one damage event: the target, damage before and after changes, the
 * source, hit point, critical flag, damage type, health before the hit and the damage dealt to
 * health. All properties can be set, so handlers can change the values as they pass the args
 * along.
 */
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class BaseDamageEventArgs
    {
        public BaseDamageable Damageable { get; set; }
        public float OriginalDamage { get; set; }
        public float Damage { get; set; }
        public IDamageSource Source { get; set; }
        public Vector3 HitPoint { get; set; }
        public bool Critical { get; set; }
        public DamageType DamageType { get; set; }
        public float HealthBeforeDamage { get; set; }
        public float DamageToHealth { get; set; }

        public BaseDamageEventArgs()
        {
        }
        /// <summary>
        /// Copies each property one by one. The copy shares the same Damageable and Source objects
        /// as the original, and a null args throws NullReferenceException.
        /// </summary>
        public BaseDamageEventArgs(BaseDamageEventArgs args)
        {
            Damageable = args.Damageable;
            OriginalDamage = args.OriginalDamage;
            Damage = args.Damage;
            Source = args.Source;
            HitPoint = args.HitPoint;
            Critical = args.Critical;
            DamageType = args.DamageType;
            HealthBeforeDamage = args.HealthBeforeDamage;
            DamageToHealth = args.DamageToHealth;
        }
    }
}
