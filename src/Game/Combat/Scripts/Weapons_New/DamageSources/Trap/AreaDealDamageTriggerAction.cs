/*
 * Deals damage to each damageable inside a trigger area, using one pooled dealer for the whole
 * pass. Begin builds narrowed layer and target masks from the trigger's masks minus the excluded
 * ones. Run installs those masks on the trigger, filters area members by layer and deals damage to
 * each with its own copy of the trigger's damage handler. It plays an optional effect for some
 * results, then releases the dealer and restores the original masks.
 */
using System;
using UnityEngine;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class AreaDealDamageTriggerAction : BaseTriggerAction
    {
        private LayerMask LayerMask { get; set; }
        
        private TargetBitMask TargetMask { get; set; }
        
        [SerializeField] private BaseDamageDealerConfigNullable m_config;
        [SerializeField] private TriggerAreaComponent m_areaComponent;
        [SerializeField] private SelfManagedVfxNullable m_damageVisualEffect;
        [SerializeField] private LayerMask m_excludeLayerMask;
        [SerializeField] private TargetBitMask m_excludeTargetMask;

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);

            LayerMask = ~m_excludeLayerMask & trigger.LayerMask;
            TargetMask = ~m_excludeTargetMask & trigger.TargetMask;
        }

        public override bool Run(Trigger trigger)
        {
            if (m_config.IsNull)
            {
                return false;
            }
            
            var layerMask = trigger.LayerMask;
            var targetMask = trigger.TargetMask;

            trigger.LayerMask = LayerMask;
            trigger.TargetMask = TargetMask;
            var dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(m_config.Value).Pop();
            var handler = trigger.GetDamageHandler();
            for (int count = m_areaComponent.Damageables.Count, i = 0; i < count; i++)
            {
                var damageable = m_areaComponent.Damageables[i];
                // Only the narrowed layer mask is tested here; the damageable's GameObject layer
                // must be one of its set bits.
                if (!IsValidLayer(LayerMask, damageable.gameObject.layer))
                {
                    continue;
                }
                
                var position = damageable.transform.position;
                
                // Every target gets a fresh copy of the same handler, so it starts from the same
                // state instead of one left by the previous target.
                dealer.DamageHandler = handler.Copy();
                var result = dealer.TryDealTo(damageable, trigger, position);
                
                // Cleared after every target because the same dealer is reused for the next one.
                dealer.ResetData();
                // The effect plays only when the result lies outside both the Hit to Critical
                // range and the Absorbed to OnHitWeakerAbsorbedOnBreak range. This depends on the
                // declared order of the Result enum.
                if ((result < BaseDamageDealer.Result.Hit || result > BaseDamageDealer.Result.Critical)
                    && (result < BaseDamageDealer.Result.Absorbed || result > BaseDamageDealer.Result.OnHitWeakerAbsorbedOnBreak))
                {
                    CollisionVfx(position);
                }
            }
            dealer.Release();

            trigger.LayerMask = layerMask;
            trigger.TargetMask = targetMask;
            return false;
        }

        private void CollisionVfx(Vector3 position)
        {
            // When the effect reference tests false, nothing is spawned.
            if (!m_damageVisualEffect)
            {
                return;
            }
            
            BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_damageVisualEffect).Pop().Play(position);
        }

        /// <summary>
        /// True when the bit for targetLayer is set in sourceLayer. Example: layer 3 gives mask
        /// 0b1000, so sourceLayer 0b1010 passes and 0b0010 fails.
        /// </summary>
        private static bool IsValidLayer(int sourceLayer, int targetLayer)
        {
            var layerMask = 1 << targetLayer;
            return (sourceLayer & layerMask) == layerMask;
        }
    }
}
