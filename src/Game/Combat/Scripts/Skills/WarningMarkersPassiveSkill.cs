/*
 * When the owner deals damage that leaves the target dead, this passive may place a pooled trigger
 * at the target's position. Init and Destroy add and remove the deal-damage listener in the
 * owner's event bus context. The handler checks the cooldown, then a chance roll, then death. On
 * success it sets up the trigger with the owner, the position and the skill's damage-handler
 * getter, activates it, and starts the cooldown.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Trap;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.General.Scripts;
using Game.General.Scripts.RandomUtils;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = "WarningMarkersPassiveSkillConfig", menuName = "Skills/Passive/WarningMarkersPassiveSkillConfig")]
    public class WarningMarkersPassiveSkillConfig : BasePassiveSkillConfig
    {
        [SerializeField]
        private Trigger m_trigger;
        
        [SerializeField, Range(0, 1)]
        private float m_chance = 1;
        
        public Trigger Trigger => m_trigger;

        public float Chance => m_chance;

        public override BaseSkill Create()
        {
            return new WarningMarkersPassiveSkill(this);
        }
    }
    
    public class WarningMarkersPassiveSkill : BasePassiveSkill<WarningMarkersPassiveSkillConfig>
    {
        public WarningMarkersPassiveSkill(WarningMarkersPassiveSkillConfig config) : base(config)
        {
        }
        
        public override void Init()
        {
            base.Init();
            
            EventBus.WithContext(Owner).AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, WarningMarkers);
        }
        
        public override void Destroy()
        {
            base.Destroy();
            
            EventBus.WithContext(Owner).RemoveListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, WarningMarkers);
        }

        public override bool Execute()
        {
            return false;
        }

        private void WarningMarkers(BaseDamageEventArgs args)
        {
            if (IsCooldown)
            {
                return;
            }
            
            // The roll happens before the death check, so a roll is made on every hit outside the
            // cooldown, including hits that do not kill.
            if (!RandomExecuteUtils.ShouldExecute(Config.Chance))
            {
                return;
            }
            
            BaseDamageable damageable = args.Damageable;
            if (!damageable.IsDead)
            {
                return;
            }

            Trigger trigger = BehaviourPool<Trigger, TriggerPool>.Get(Config.Trigger).Pop();
            trigger.Owner = Owner;
            trigger.transform.position = damageable.transform.position;
            // Assigned as a method group, so the trigger calls GetSkillDamageHandler when it needs
            // a handler instead of holding one fixed now.
            trigger.GetDamageHandler = GetSkillDamageHandler;
            // Activated last, after the owner, position and handler getter are set, so the trigger
            // is fully set up when it becomes active.
            trigger.gameObject.SetActive(true);
            
            // The cooldown starts only once a trigger has been placed.
            ResetCooldown();
        }
    }
}
