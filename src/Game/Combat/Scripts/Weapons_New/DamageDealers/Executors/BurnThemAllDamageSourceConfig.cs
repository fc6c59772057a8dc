/*
 * Config for an attachable damage source built on an incoming damage-over-time source. Create pops
 * a BurnThemAllDamageSource from the pool keyed by this config and a dealer from the pool keyed by
 * the source's dealer config. It fills the new source with the incoming source's config, this
 * duration multiplier, the target and the reset dealer, copies the incoming source's data, and
 * attaches it to the target.
 */
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Executors
{
    [CreateAssetMenu(fileName = "BurnThemAllDamageSourceConfig", 
         menuName = "Weapons/DamageSources/Attachables/BurnThemAllDamageSourceConfig")]
    public class BurnThemAllDamageSourceConfig : BaseAttachableDamageSourceConfig, IComponentFactory<DOTDamageSource>
    {
        [SerializeField] private float m_durationMultiplier;
        public float DurationMultiplier => m_durationMultiplier;

        public override IAttachableDamageSource Create(BaseDamageable damageable, IDamageSource source)
        {
            DOTDamageSource dotDamageSource = source as DOTDamageSource;
            BurnThemAllDamageSource damageSource = ComponentPool<DOTDamageSource, BurnThemAllDamageSourcePool>.Get(this).Pop() as BurnThemAllDamageSource;

            BaseDamageDealer dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(dotDamageSource!.Config.DamageDealerConfig).Pop();
            dealer.ResetData();

            damageSource.Config = dotDamageSource.Config;
            damageSource.Multiplier = DurationMultiplier;
            damageSource.Damagable = damageable;
            damageSource.DamageDealer = dealer;
            damageSource.Copy(source);

            damageable.Attach(damageSource);

            return damageSource;
        }

        /// <summary>
        /// Factory for pool instances: it adds a BurnThemAllDamageSource component to the given
        /// object.
        /// </summary>
        public DOTDamageSource Create(GameObject gameObject)            
            => gameObject.AddComponent<BurnThemAllDamageSource>();        
    }
}
