/*
 * Active skill that, when executed, scans a sphere around the owner for burning damageables its
 * target mask can hit, and attaches a pooled fire-area detector to each one. For SkillDuration
 * seconds Update creates or refreshes fire areas at the detectors. It then releases the detectors
 * and lets the areas run out FireLifetime. While the skill timer runs, targets inside any tracked
 * fire area take damage every DamageRate seconds. m_dict maps both detector and target hash codes
 * to the detector and is handed to every fire area, so m_detectors and m_dict must be changed
 * together.
 */
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.VFX;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class ConflagrationActiveSkill : BaseActiveSkill<ConflagrationActiveSkillConfig>
    {
        /// <summary>
        /// Static and shared by all instances; used only inside EnableDetector, which clears it
        /// after each scan.
        /// </summary>
        private static readonly HashSet<BaseDamageable> HITS = new();

        /// <summary>
        /// Shared raycast buffer; it is cleared after each read so the next user starts empty.
        /// </summary>
        private static NonAllocRaycast NON_ALLOC_RAYCAST => NonAllocRaycast.DEFAULT;

        private readonly List<FireAreaComponent> m_fireAreas = new();
        private readonly List<FireAreaDetector> m_detectors = new();
        /// <summary>
        /// Keyed by hash code: each attached target adds two entries, one for the target and one
        /// for its detector's OverlapDetector, both pointing to the same detector.
        /// </summary>
        private readonly Dictionary<int, FireAreaDetector> m_dict = new();

        /// <summary>
        /// Counts down from SkillDuration + FireLifetime; a value above zero means the skill is
        /// running.
        /// </summary>
        private float m_skillTimer;
        /// <summary>
        /// Seconds until the next damage tick.
        /// </summary>
        private float m_damageTimer;

        public ConflagrationActiveSkill(ConflagrationActiveSkillConfig config) : base(config)
        {
        }

        public override void AfterCreated()
        {
            base.AfterCreated();
            LayerMask = Config.LayerMask;
            TargetMask = Config.TargetMask;
        }

        public override void Destroy()
        {
            base.Destroy();

            // Releases any detectors and stops the timer if the skill is torn down mid-run.
            if (m_detectors.Count != 0)
            {
                DisableDetector();
            }

            if (m_skillTimer > 0)
            {
                DisableSkill();
            }
        }

        /// <summary>
        /// Execute is a single call here: it starts the effect, spends energy and starts the
        /// cooldown, then returns false.
        /// </summary>
        public override bool Execute()
        {
            EnableSkill();
            ReduceEnergy();
            ResetCooldown();
            return false;
        }

        private void EnableSkill()
        {
            var selfTransform = Owner.Value.transform;
            Config.ScanningEvent.Post(selfTransform.gameObject);
            var scanningVfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ScanningVfx).Pop();
            scanningVfx.Play(selfTransform.position);
            // Example: SkillDuration 5 and FireLifetime 3 give 8; fire areas spawn or refresh
            // while more than 3 remain, and the last 3 seconds let existing areas burn out.
            m_skillTimer = Config.SkillDuration + Config.FireLifetime;
            // Zero makes the first Update deal damage at once.
            m_damageTimer = 0;
            EnableDetector();
        }

        private void EnableDetector()
        {
            // Only colliders on Config.LayerMask within SearchRadius of the owner are considered.
            NON_ALLOC_RAYCAST.SphereOverlap(Owner.Value.transform.position, Config.SearchRadius,
                Config.LayerMask);
            for (int i = 0, count = NON_ALLOC_RAYCAST.Count; i < count; i++)
            {
                var collider = NON_ALLOC_RAYCAST.Results[i].Collider;
                if (!Map<Collider, BaseDamageable>.Contains(collider))
                {
                    continue;
                }

                var damageable = Map<Collider, BaseDamageable>.Get(collider);
                var isBurning = damageable.StatusEffectTypeProvider.HasFlag(StatusEffectType.BURNING);
                // HITS.Add runs for every mapped collider, so a damageable with several colliders
                // is considered only once per scan.
                var isAdded = HITS.Add(damageable);
                var canDeal = CanDeal(Config.TargetMask, damageable.TargetMask);
                // A detector is attached only when the target is burning, seen for the first time
                // in this scan, and matched by the target mask.
                if (isBurning && isAdded && canDeal)
                {
                    AttachDetector(damageable);
                }
            }

            // Clearing both sets leaves the shared buffer and HITS empty for the next scan.
            NON_ALLOC_RAYCAST.Clear();
            HITS.Clear();
        }

        private void DisableSkill()
        {
            // Zeroing the timer makes Update skip all work until the next Execute.
            m_skillTimer = 0;
        }

        private void DisableDetector()
        {
            foreach (var detector in m_detectors)
            {
                detector.Release();
            }

            // Clearing m_dict also empties the dictionary the fire areas hold, because they share
            // this same instance.
            m_detectors.Clear();
            m_dict.Clear();
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            // Nothing ticks while the skill is idle.
            if (m_skillTimer <= 0)
            {
                return;
            }

            UpdateDamageTimer(deltaTime);
            UpdateSkillTimer(deltaTime);
        }

        private void UpdateDamageTimer(float deltaTime)
        {
            m_damageTimer -= deltaTime;

            // At most one damage tick per frame. Example: DamageRate 0.5 and a 0.016 frame take
            // the timer from 0 to -0.016, deal damage, and leave it at 0.484.
            if (m_damageTimer <= 0)
            {
                DealDamage();
                m_damageTimer += Config.DamageRate;
            }
        }

        private void UpdateSkillTimer(float deltaTime)
        {
            m_skillTimer -= deltaTime;

            // Detection phase: while more than FireLifetime remains, fire areas are kept at each
            // tracked target every frame.
            if (m_skillTimer > Config.FireLifetime)
            {
                CreateOrRefreshFireArea();
                return;
            }

            // Once the detection phase ends, detectors are released a single time; the fire areas
            // keep burning and dealing damage until the timer reaches zero.
            if (m_detectors.Count != 0)
            {
                DisableDetector();
            }

            if (m_skillTimer <= 0)
            {
                DisableSkill();
            }
        }

        private bool CanDeal(TargetBitMask sourceMask, TargetBitMask targetMask)
        {
            // True unless NotContains reports the target's mask as missing from the source mask.
            return !sourceMask.NotContains(targetMask);
        }

        private void AttachDetector(BaseDamageable damageable)
        {
            // A target that already has a detector is skipped, so each target gets at most one.
            if (m_dict.ContainsKey(damageable.GetHashCode()))
            {
                return;
            }

            var detector = BehaviourPool<FireAreaDetector, FireAreaDetectorPool>.Get(Config.OverlapDetector).Pop();
            // Parenting the detector to the target at zero local offset makes it follow the
            // target.
            detector.transform.SetParent(damageable.transform);
            detector.transform.localPosition = Vector3.zero;
            detector.gameObject.SetActive(true);
            m_detectors.Add(detector);
            m_dict.Add(detector.OverlapDetector.GetHashCode(), detector);
            m_dict.Add(damageable.GetHashCode(), detector);
            // When the target dies, OnTargetDeath releases its detector early.
            damageable.DeathOfEvent += OnTargetDeath;
            detector.Enable();
        }

        private void OnTargetDeath(BaseDamageable damageable)
        {
            // Deaths after DisableDetector has cleared the dictionary are ignored.
            if (!m_dict.ContainsKey(damageable.GetHashCode()))
            {
                return;
            }

            var detector = m_dict[damageable.GetHashCode()];
            m_detectors.Remove(detector);
            m_dict.Remove(detector.OverlapDetector.GetHashCode());
            // Both keys added in AttachDetector are removed so the fire areas no longer see this
            // detector.
            m_dict.Remove(damageable.GetHashCode());
            detector.Release();
        }

        private void CreateOrRefreshFireArea()
        {
            for (var i = 0; i < m_detectors.Count; i++)
            {
                var detector = m_detectors[i];
                // A detector with no overlaps spawns a new fire area at its position; one that
                // already overlaps an area refreshes that area's timer instead.
                if (detector.OverlapCount == 0)
                {
                    CreateFireArea(detector.transform.position);
                    continue;
                }

                detector.RefreshOverlapAreaTimer();
            }
        }

        private void CreateFireArea(Vector3 position)
        {
            var fireArea = BehaviourPool<FireAreaComponent, FireAreaComponentPool>.Get(Config.FireModel).Pop();
            fireArea.transform.position = position;
            fireArea.gameObject.SetActive(true);
            // OnFireAreaEnd drops the area from m_fireAreas when it ends, which stops damage from
            // it.
            fireArea.OnEnd += OnFireAreaEnd;
            fireArea.LayerMask = LayerMask;
            fireArea.TargetMask = TargetMask;
            // Shared reference to this skill's dictionary, not a copy.
            fireArea.DetectorsDict = m_dict;
            fireArea.Lifetime = Config.FireLifetime;
            fireArea.Init();
            m_fireAreas.Add(fireArea);
        }

        private void DealDamage()
        {
            var dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
            dealer.DamageHandler = GetSkillDamageHandler();

            // A local set, so a target inside several overlapping fire areas takes damage once per
            // tick.
            var hits = new HashSet<BaseDamageable>();

            for (var i = 0; i < m_fireAreas.Count; i++)
            {
                var targets = m_fireAreas[i].GetTargets();
                for (var j = 0; j < targets.Count; j++)
                {
                    var target = targets[j];
                    if (!hits.Contains(target))
                    {
                        dealer.DealTo(target, this, target.transform.position, target.DamageAffects);
                        hits.Add(target);
                    }
                }
            }

            // The pooled dealer is returned after each tick.
            dealer.Release();
        }

        private void OnFireAreaEnd(FireAreaComponent model)
        {
            m_fireAreas.Remove(model);
        }
    }
}
