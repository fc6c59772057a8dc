/*
 * Runs a passive area check around the owner. On a timer it gathers damageable targets inside a
 * sphere. When it finds more than a configured number of them, the owner holds a morale buff and
 * the skill is off cooldown, it rolls a morale-scaled chance and damages all of them at once.
 * Update drives the whole flow: GetEnemyCount fills the shared HITS set, ShouldExecute rolls the
 * chance, DealDamage uses the set, and Update empties it afterwards. Execute does nothing, so
 * Update is the only way the effect fires.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using General.DataStructures;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.RandomUtils;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class BlabberingPassiveSkill : BasePassiveSkill<BlabberingPassiveSkillConfig>
    {
        /// <summary>
        /// Shared by every instance. It is a HashSet, so a target with several colliders counts
        /// once. It is emptied at the end of each Update that reaches the search.
        /// </summary>
        private static readonly HashSet<BaseDamageable> HITS = new HashSet<BaseDamageable>();

        private static NonAllocRaycast NON_ALLOC_RAYCAST => NonAllocRaycast.DEFAULT;

        /// <summary>
        /// Seconds until the next search. Example with SearchInterval 0.5 and 0.2 s frames: 0.5,
        /// 0.3, 0.1, then -0.1 on a frame that still returns. The next frame searches and adds 0.5,
        /// giving 0.4, so any overshoot carries into the next wait.
        /// </summary>
        private float m_raycastTimer;

        public BlabberingPassiveSkill(BlabberingPassiveSkillConfig config) : base(config) { }

        public override bool Execute() => false;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            if (m_raycastTimer > 0)
            {
                m_raycastTimer -= deltaTime;
                return;
            }

            // The cooldown and morale checks come after the timer, and only GetEnemyCount re-arms
            // the timer. While either check fails, the search is retried every frame.
            if (IsCooldown) return;

            if (!SkillUtils.HasMoraleBuff(Owner.Value)) return;

            // The count must be strictly greater: EnemyCount 2 needs three distinct targets. The
            // chance is rolled only when the count passes.
            if (GetEnemyCount() > Config.EnemyCount && ShouldExecute())
            {
                DealDamage();
                ResetCooldown();
            }
            HITS.Clear();
        }

        private int GetEnemyCount()
        {
            // Re-arms the timer on every search, whatever the search finds.
            m_raycastTimer += Config.SearchInterval;
            NON_ALLOC_RAYCAST.SphereOverlap(Owner.Value.transform.position, Config.SearchRadius, Config.SkillLayer);

            var resultCount = NON_ALLOC_RAYCAST.Count;
            for (int i = 0; i < resultCount; i++)
            {
                var col = NON_ALLOC_RAYCAST.Results[i].Collider;
                // Colliders with no registered damageable are skipped.
                if (Map<Collider, BaseDamageable>.Contains(col))
                {
                    var hit = Map<Collider, BaseDamageable>.Get(col);
                    if(CanDeal(Config.SkillTargetMask, hit.TargetMask)) HITS.Add(hit);
                }
            }
            NON_ALLOC_RAYCAST.Clear();

            return HITS.Count;
        }

        private void DealDamage()
        {
            // A dealer config is picked at random for each activation, and the pooled dealer is
            // released after this one use.
            var dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfigs.GetRandom()).Pop();
            dealer.DamageHandler = GetSkillDamageHandler();

            foreach (var damageable in HITS)
            {
                var contactPoint = Owner.Value.transform.position;
                dealer.DealTo(damageable, this, contactPoint, damageable.DamageAffects);
            }
            dealer.ResetData();
            dealer.Release();
        }

        private bool ShouldExecute()
        {
            var moraleCount = SkillUtils.GetMoraleCount(Owner.Value);
            var chance = Config.ChanceFormula.Calculate(moraleCount);
            return RandomExecuteUtils.ShouldExecute(chance);
        }

        private static bool CanDeal(TargetBitMask sourceMask, TargetBitMask targetMask) => !sourceMask.NotContains(targetMask);
    }
}
