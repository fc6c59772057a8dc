/*
 * Deals area damage once at the trigger's position through a pooled damage dealer built from a
 * serialized config. Begin builds narrowed layer and target masks from the trigger's masks minus
 * the excluded ones. Run places those narrowed masks on the trigger only while the dealer runs,
 * then puts the originals back so other actions see them unchanged.
 */
using System;
using UnityEngine;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New.DamageDealers;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class AoeDealDamageTriggerAction : BaseTriggerAction
    {
        private LayerMask LayerMask { get; set; }
        
        private TargetBitMask TargetMask { get; set; }
        
        [SerializeField] private AOEDamageDealerConfigNullable m_config;
        [SerializeField] private LayerMask m_excludeLayerMask;
        [SerializeField] private TargetBitMask m_excludeTargetMask;

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);

            // Excluded bits are cleared and other bits survive only if the trigger has them.
            // Example: trigger layers 0b1011 with excluded 0b0010 give 0b1001.
            LayerMask = ~m_excludeLayerMask & trigger.LayerMask;
            TargetMask = ~m_excludeTargetMask & trigger.TargetMask;
        }

        public override bool Run(Trigger trigger)
        {
            // With no config assigned, nothing is dealt and no masks are touched.
            if (m_config.IsNull)
            {
                return false;
            }
            
            var layerMask = trigger.LayerMask;
            var targetMask = trigger.TargetMask;

            trigger.LayerMask = LayerMask;
            trigger.TargetMask = TargetMask;
            // The dealer is popped, used once and released within this call, so it never outlives
            // the Run.
            var dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(m_config.Value).Pop();
            dealer.DamageHandler = trigger.GetDamageHandler();
            dealer.DealTo(trigger, trigger.transform.position);
            dealer.Release();

            trigger.LayerMask = layerMask;
            trigger.TargetMask = targetMask;
            return false;
        }
    }
}
