/*
 * Adds a passive that listens for damage dealt by its owner and may throw a grenade at the nearest
 * target on a critical hit. The handler checks in turn the critical flag, the cooldown, a random
 * chance and whether any target lies in the search cone, and stops at the first check that fails.
 * Only when every check passes is the cooldown reset and the grenade spawned. Listening starts in
 * Init and ends in Destroy.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Oblelin.Engine.Events;
using Game.General.Scripts.RandomUtils;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class BombsAwayPassiveSkill : BasePassiveSkill<BombsAwayPassiveSkillConfig>
    {
        public BombsAwayPassiveSkill(BombsAwayPassiveSkillConfig config) : base(config)
        {
        }
        
        public override void Init()
        {
            base.Init();
            
            EventBus.WithContext(Owner)
                .AddListener(DamageEvent.DEAL_DAMAGE_EVENT, BombsAway);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            EventBus.WithContext(Owner)
                .RemoveListener(DamageEvent.DEAL_DAMAGE_EVENT, BombsAway);
        }

        /// <summary>
        /// Returns false because the skill does its work only from the damage event.
        /// </summary>
        public override bool Execute()
        {
            return false;
        }

        private void BombsAway(BaseDamageEventArgs args)
        {
            if (args.Critical == false) return;
            if (IsCooldown) return;
            if (RandomExecuteUtils.ShouldExecute(Config.Chance) == false) return;
            if (GetClosestDamageable(Owner.Value.transform, Config.SearchAngle, Config.SearchRadius, Config.SkillLayers, 
                Config.SkillTargetMask, out var closestTarget) == false) return;
            
            // The cooldown restarts before the grenade is created, so further criticals are
            // ignored until it runs out.
            ResetCooldown();
            InstantiateModel(closestTarget);
        }
        
        private static bool GetClosestDamageable(Transform transform, float angle, float radius, 
            LayerMask layerMask, TargetBitMask targetMask, out BaseDamageable result)
        {
            result = null;
            var targets = TargetableSearch<BaseDamageable>.GetTargets(transform.position,
                transform.forward, transform.up, angle, radius, layerMask, targetMask);
            
            if (targets.Count == 0)
            {
                return false;
            }

            var closestTarget = targets[0];
            // Squared distances are compared, avoiding square roots. With a radius of 5 the
            // starting best is 25, so a target 3 units away (9) replaces it. If no target is
            // nearer than the radius, the first result is kept.
            var closestDistance = radius * radius;

            foreach (var target in targets)
            {
                var delta = target.transform.position - transform.position;
                var distance = delta.sqrMagnitude;

                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestTarget = target;
                }
            }

            result = closestTarget;
            
            return true;
        }
        
        private void InstantiateModel(BaseDamageable closestTarget)
        {
            var hand = WeaponLogic.Containers[HumanoidWeaponLogic.L_HAND_CONTAINER_ID];
            var handGameObject = hand.gameObject;
            // The grenade is created on the hand object and unparented once its dealer is set. It
            // is then thrown from the hand toward the target's position at this moment.
            var source = Config.GrenadeConfig.Create(handGameObject);
            
            source.Owner = Owner;
            source.LayerMask = LayerMask;
            source.TargetMask = TargetMask;
            source.DamageDealer = Config.DamageDealerConfig.Create(source.gameObject);
            source.DamageDealer.DamageHandler = GetSkillDamageHandler();
            source.gameObject.SetActive(true);
            
            var throwable = source as IThrowableExplosive;
            
            source.transform.SetParent(null);
            source.Init();
            source.Enable();
            throwable.Throw(hand.position, closestTarget.transform.position);
        }
    }
}
