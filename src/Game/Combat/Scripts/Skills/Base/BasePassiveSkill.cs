/*
 * Base for passive skills. They cost no energy and can always execute. Their logic fires every
 * skill that is off cooldown on each input update.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Character;
using Oblelin.Game.General.UI;
using I2.Loc;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.Base
{
    public abstract class BasePassiveSkill<T> : BaseSkill<T> where T : BasePassiveSkillConfig
    {
        protected BasePassiveSkill(T config) : base(config)
        {
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
        }

        public override bool CanExecute()
        {
            return true;
        }

        public override void ReduceEnergy()
        {
        }
    }

    public abstract class BasePassiveSkillConfig : BaseSkillConfig
    {
    }

    [DisallowMultipleComponent]
    public class BasePassiveSkillLogic : BaseSkillLogic<BasePassiveSkillConfig>
    {
        public override bool InputUpdate()
        {
            // Returns true when at least one skill ran, and Execute's own result is ignored.
            // Nothing here starts a cooldown, so a skill that does not set one during Execute runs
            // on every call.
            var used = false;
            for (var i = 0; i < Skills.Count; i++)
            {
                var skill = Skills.Values[i];
                if (skill.IsCooldown == false)
                {
                    skill.Execute();
                    used = true;
                }
            }
            return used;
        }

        protected override void Setup(BaseSkill skill)
        {
            base.Setup(skill);
            skill.AfterCreated();
            // Unlike the active logic, Setup calls Init right after AfterCreated, so passive
            // skills are ready as soon as they are added.
            skill.Init();
        }
    }
}
