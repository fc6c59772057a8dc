/*
 * Base for skills that cost energy. The cost comes from the config, only cooldown can block
 * execution, and paying subtracts the cost from the energy logic. BaseActiveSkillLogic prepares
 * each added skill without calling Init, never reports input use, and offers an energy check per
 * slot.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Oblelin.Game.General.UI;
using Game.AI.Scripts;
using I2.Loc;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.Base
{
    public abstract class BaseActiveSkill<T> : BaseSkill<T> where T : BaseActiveSkillConfig
    {
        public override float EnergyCost => Config.Cost;

        protected BaseActiveSkill(T config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            // Dispatched after the base Init, so listeners on the owner's bus receive an already
            // initialised skill.
            EventBus.WithContext(Owner).Dispatch<BaseSkill>(SkillEvents.ACTIVE_SKILL_INIT, this);
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
        }

        /// <summary>
        /// Energy is not part of this check; HasEnergy on the logic is a separate test.
        /// </summary>
        public override bool CanExecute()
        {
            if (IsCooldown)
            {
                return false;
            }

            return true;
        }

        public override void ReduceEnergy()
        {
            // No clamping happens here: 10 energy with a cost of 15 hands -5 to the setter.
            EnergyLogic.Value = ReduceEnergy(EnergyLogic.Value, EnergyCost);
        }

        private static float ReduceEnergy(float energy, float cost)
        {
            return energy - cost;
        }
    }

    public abstract class BaseActiveSkillConfig : BaseSkillConfig
    {
        [SerializeField] private float m_cost;
        public float Cost => m_cost;
    }

    [DisallowMultipleComponent]
    public class BaseActiveSkillLogic : BaseSkillLogic<BaseActiveSkillConfig>
    {
        public bool HasEnergy(int index)
        {
            var skill = Skills[index];
            return HasEnergy(EnergyLogic.Value, skill.EnergyCost);
        }
        
        public override bool InputUpdate()
        {
            return false;
        }

        protected override void Setup(BaseSkill skill)
        {
            base.Setup(skill);
            // Unlike the passive logic, Setup does not call Init on the skill.
            skill.AfterCreated();
        }

        private static bool HasEnergy(float energy, float cost)
        {
            // Equal energy counts as enough: 15 energy with a cost of 15 passes.
            return energy >= cost;
        }
    }
}
