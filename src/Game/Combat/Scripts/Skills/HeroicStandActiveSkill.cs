/*
 * When executed, applies a configured damage dealer to the skill's own owner and keeps a visual
 * effect and a sound running for a set duration. Execute turns the effect on, spends energy and
 * starts the cooldown. Update counts the timer down and turns the effect off when it reaches zero,
 * and Destroy turns it off early if it is still running. m_timer also works as the active flag:
 * above zero means the effect is playing and the start sound has been posted.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Skills{
    [CreateAssetMenu(fileName = "HeroicStandActiveSkillConfig", menuName = "Skills/Active/HeroicStandActiveSkillConfig")]
    public class HeroicStandActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField]
        private float m_duration;
        
        [SerializeField]
        private BaseDamageDealerConfig m_damageDealerConfig;
        
        /// <summary>
        /// Copied into the skill's TargetMask in AfterCreated.
        /// </summary>
        [SerializeField]
        private TargetBitMask m_skillTargetMask;
        
        [SerializeField]
        private UserManagedVfx m_vfx;
        
        [SerializeField]
        private AK.Wwise.Event m_startEvent;
        
        [SerializeField]
        private AK.Wwise.Event m_endEvent;
        
        public float Duration => m_duration;

        public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;

        public TargetBitMask SkillTargetMask => m_skillTargetMask;

        public UserManagedVfx Vfx => m_vfx;

        public AK.Wwise.Event StartEvent => m_startEvent;

        public AK.Wwise.Event EndEvent => m_endEvent;

        public override BaseSkill Create()
        {
            return new HeroicStandActiveSkill(this);
        }
    }
    
    public class HeroicStandActiveSkill : BaseActiveSkill<HeroicStandActiveSkillConfig>
    {
        /// <summary>
        /// Seconds of effect remaining; a value above zero means m_vfx holds a live instance.
        /// </summary>
        private float m_timer;

        private BaseVfx m_vfx;
        
        public HeroicStandActiveSkill(HeroicStandActiveSkillConfig config) : base(config)
        {
        }
        
        public override void AfterCreated()
        {
            base.AfterCreated();
            
            TargetMask = Config.SkillTargetMask;
        }
        
        public override void Destroy()
        {
            base.Destroy();

            // If the skill is destroyed mid-effect, this releases the pooled effect and posts the
            // end sound.
            if (m_timer > 0)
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
            // Executing again while the effect is active only refreshes the timer and reapplies
            // the damage dealer, so no second effect instance or start sound is created and m_vfx
            // keeps pointing at the one instance.
            if (m_timer <= 0)
            {
                m_vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.Vfx).Pop().Play(Owner.Value.transform);
                Config.StartEvent.Post(Owner.Value.gameObject);
            }
            
            m_timer = Config.Duration;
            
            var damageable = Owner.Value.Damageable;
            
            // A dealer is borrowed from the pool for each cast and returned right after use; its
            // damage handler is set before DealTo, which targets the owner's own damageable using
            // that damageable's DamageAffects.
            var damageDealer = ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(Config.DamageDealerConfig).Pop();
            damageDealer.DamageHandler = GetSkillDamageHandler();
            damageDealer.DealTo(damageable, this, Owner.Value.transform.position, damageable.DamageAffects);
            damageDealer.Release();
        }

        private void DisableSkill()
        {
            m_vfx.Stop();
            m_vfx.Release();
            
            Config.EndEvent.Post(Owner.Value.gameObject);
            // Zeroing the timer keeps Update and Destroy from turning the effect off a second
            // time.
            m_timer = 0;
        }
        
        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);

            if (m_timer <= 0)
            {
                return;
            }

            m_timer -= deltaTime;
            
            // A timer that goes negative after the subtraction still counts as expired.
            if (m_timer <= 0)
            {
                DisableSkill();
            }
        }
    }
}
