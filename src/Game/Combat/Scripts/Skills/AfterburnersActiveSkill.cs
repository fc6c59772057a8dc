/*
 * Runs a timed afterburner. Each Execute first applies the SpeedUpDealerConfig dealer to the owner
 * itself. It then parents a pooled detector to the owner, and while the skill timer runs the
 * detector leaves fire areas behind the owner. Each fire area is damaged through at a fixed rate.
 * Execute only arms the timers and the detector; Update does the rest: the damage timer ticks over
 * all live fire areas, and the skill timer decides when to stop spawning, release the detector and
 * post the end event. The detector dictionary is handed by reference to every fire area, and fire
 * areas drop out of the list through their end callback.
 */
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class AfterburnersActiveSkill : BaseActiveSkill<AfterburnersActiveSkillConfig>
    {
        /// <summary>
        /// Counts down from SkillDuration + FireLifetime. Above FireLifetime, fire areas are
        /// spawned; from FireLifetime down to zero, existing areas keep burning; zero or below
        /// means the skill is idle.
        /// </summary>
        private float m_skillTimer;
        /// <summary>
        /// Counts down to the next damage tick, and is set to zero on enable so the first Update
        /// deals damage at once.
        /// </summary>
        private float m_damageTimer;

        private FireAreaDetector m_detector;
        /// <summary>
        /// Holds two keys for the same detector: the hash of its OverlapDetector and the hash of
        /// the owner's damageable. The owner key marks that a detector is out. Every fire area gets
        /// this instance as DetectorsDict, so it is cleared in place, never replaced.
        /// </summary>
        private Dictionary<int, FireAreaDetector> m_dict = new Dictionary<int, FireAreaDetector>();
        /// <summary>
        /// Fire areas still alive; DealDamage walks them and OnFireAreaEnd removes them.
        /// </summary>
        private List<FireAreaComponent> m_fireAreas = new List<FireAreaComponent>();
        
        public AfterburnersActiveSkill(AfterburnersActiveSkillConfig config) : base(config)
        {
            
        }

        public override void AfterCreated()
        {
            base.AfterCreated();
            
            // Copied once into the base properties; CreateFireArea later hands them to every fire
            // area.
            LayerMask = Config.LayerMask;
            TargetMask = Config.TargetMask;
        }

        public override void Destroy()
        {
            // Releases a detector only while one is held, and posts the end event only while the
            // timer runs, so destroying an idle skill touches neither.
            if (m_dict.Count != 0)
            {
                DisableDetector();
            }
            
            if (m_skillTimer > 0)
            {
                DisableSkill();
            }
        }

        public override bool Execute()
        {
            EnableSkill();
            ReduceEnergy();
            ResetCooldown();
            return false;
        }

        private void EnableSkill()
        {
            // The start event is posted only on a fresh activation; executing again while active
            // just restarts both timers.
            if (m_skillTimer <= 0f)
            {
                Config.StartEvent.Post(Owner.Value.gameObject);
            }
            
            // Example: SkillDuration 3 and FireLifetime 2 give 5, so areas spawn for 3 seconds and
            // the last ones burn out over the final 2.
            m_skillTimer = Config.SkillDuration + Config.FireLifetime;
            m_damageTimer = 0;
            
            EnableDetector();

            // TargetMask is swapped to SpeedUpTargetMask only around the deal to the owner, then
            // restored, so fire areas, which copy TargetMask, get the configured mask.
            var ignoreTargetMask = TargetMask;
            TargetMask = Config.SpeedUpTargetMask;
            var owner = Owner.Value.Damageable;
            var dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.SpeedUpDealerConfig).Pop();
            dealer.DamageHandler = GetSkillDamageHandler();
            dealer.DealTo(owner, this, owner.transform.position, owner.DamageAffects);
            dealer.Release();
            TargetMask = ignoreTargetMask;
        }

        private void EnableDetector()
        {
            var owner = Owner.Value.Damageable;
            
            // The owner key exists only while a detector is out, so re-executing mid-skill keeps
            // it instead of popping a second one.
            if (m_dict.ContainsKey(owner.GetHashCode()))
            {
                return;
            }

            m_detector = BehaviourPool<FireAreaDetector, FireAreaDetectorPool>.Get(Config.OverlapDetector).Pop();
            // Parented at local zero so the detector follows the owner; its position is where new
            // fire areas are placed.
            m_detector.transform.SetParent(Owner.Value.transform);
            m_detector.transform.localPosition = Vector3.zero;
            m_detector.gameObject.SetActive(true);
            m_dict.Add(m_detector.OverlapDetector.GetHashCode(), m_detector);
            m_dict.Add(owner.GetHashCode(), m_detector);
            m_detector.Enable();
        }

        private void DisableSkill()
        {
            Config.EndEvent.Post(Owner.Value.gameObject);
            m_skillTimer = 0;
        }

        private void DisableDetector()
        {
            m_detector.Release();
            // Clearing the shared dictionary also lets the next EnableDetector pop a fresh
            // detector.
            m_dict.Clear();
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            
            if (m_skillTimer <= 0f)
            {
                return;
            }
            
            UpdateDamageTimer(deltaTime);
            UpdateSkillTimer(deltaTime);
        }

        private void UpdateDamageTimer(float deltaTime)
        {
            m_damageTimer -= deltaTime;
            // Adding DamageRate rather than assigning it keeps the cadence when a frame
            // overshoots: rate 0.5 with the timer at -0.1 leaves 0.4. There is at most one tick
            // per Update, however long the frame.
            if (m_damageTimer <= 0f)
            {
                DealDamage();
                m_damageTimer += Config.DamageRate;
            }
        }

        private void UpdateSkillTimer(float deltaTime)
        {
            m_skillTimer -= deltaTime;
            // While more than FireLifetime remains, spawning continues. Below that, the detector
            // is released on the first such frame, and the end event is posted once the timer
            // reaches zero.
            if (m_skillTimer > Config.FireLifetime)
            {
                CreateOrRefreshFireArea();
                return;
            }

            if (m_dict.Count != 0)
            {
                DisableDetector();
            }
            
            if (m_skillTimer <= 0)
            {
                DisableSkill();
            }
        }
        
        private void CreateOrRefreshFireArea()
        {
            // A new area is created only where the detector overlaps none; otherwise the
            // overlapped area timer is refreshed instead of stacking another area.
            if (m_detector.OverlapCount == 0)
            {
                CreateFireArea(m_detector.transform.position);
                return;
            }
            
            m_detector.RefreshOverlapAreaTimer();
        }

        private void CreateFireArea(Vector3 pos)
        {
            var model = BehaviourPool<FireAreaComponent, FireAreaComponentPool>.Get(Config.FireModel).Pop();
            model.transform.position = pos;
            model.gameObject.SetActive(true);
            // Subscribed here so the area removes itself from m_fireAreas when it ends.
            model.OnEnd += OnFireAreaEnd;
            model.LayerMask = LayerMask;
            model.TargetMask = TargetMask;
            model.DetectorsDict = m_dict;
            model.Lifetime = Config.FireLifetime;
            model.Init();
            m_fireAreas.Add(model);
        }

        private void DealDamage()
        {
            var dealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
            dealer.DamageHandler = GetSkillDamageHandler();
            // Tracks who was hit this tick, so a damageable inside several overlapping areas takes
            // one hit, not one per area.
            var hitted = new HashSet<BaseDamageable>();
            for (int i = 0; i < m_fireAreas.Count; i++)
            {
                var damageables = m_fireAreas[i].GetTargets();
                for (int j = 0; j < damageables.Count; j++)
                {
                    var damageable = damageables[j];
                    if (!hitted.Contains(damageable))
                    {
                        dealer.DealTo(damageable, this, damageable.transform.position, damageable.DamageAffects);
                        hitted.Add(damageable);
                    }
                }
            }
            
            // The dealer is popped once per tick and returned to its pool after all areas are
            // processed.
            dealer.Release();
        }

        private void OnFireAreaEnd(FireAreaComponent model)
        {
            m_fireAreas.Remove(model);
        }
    }
}
