/*
 * Config for a damage-over-time source. If a source for this config and the same owner is already
 * attached to the target, Create refreshes it instead of stacking a new one, while different
 * owners each get their own. Otherwise it pops a pooled source, binds the target, copies the
 * incoming source's data and attaches it.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Executors
{
    [CreateAssetMenu(fileName = "DOTDamageSourceConfig", menuName = "Weapons/DamageSources/Attachables/DOTDamageSourceConfig")]
    public class DOTDamageSourceConfig : BaseAttachableDamageSourceConfig, IComponentFactory<DOTDamageSource>
    {
        [NestedScriptableObject]
        [SerializeField] private BaseDamageDealerConfig m_damageDealerConfig = null;

        [Min(0)]        
        [SerializeField] private float m_duration;
        
        [Min(1)]
        [SerializeField] private int m_count = 1;
        
        /// <summary>
        /// Fire and Poison select which duration multipliers the source reads; other types are not
        /// scaled.
        /// </summary>
        [SerializeField] private DamageType m_damageType;

        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        public float Duration => m_duration;
        public int Count => m_count;
        public DamageType DamageType => m_damageType;

        public override IAttachableDamageSource Create(BaseDamageable damageable, IDamageSource source)
        {
            if (damageable.AttachedDamageSources.TryGet(GetInstanceID(), source.Owner.GetHashCode(), out IAttachableDamageSource currentDamageSource))
            {
                currentDamageSource.Refresh();
                return currentDamageSource;
            }
            
            DOTDamageSource damageSource = ComponentPool<DOTDamageSource, DOTDamageSourcePool>.Get(this).Pop();

            damageSource.Damagable = damageable;
            
            damageSource.Copy(source);

            damageable.Attach(damageSource);
            
            return damageSource;
        }

        public DOTDamageSource Create(GameObject gameObject) 
        {
            DOTDamageSource dotDamageSource = gameObject.AddComponent<DOTDamageSource>();
            dotDamageSource.Config = this;
            
            return dotDamageSource;
        }
    }
}
