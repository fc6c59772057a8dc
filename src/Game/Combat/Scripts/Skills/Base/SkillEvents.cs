using Oblelin.Engine.Events;

namespace Game.Combat.Scripts.Skills.Base
{
    /// <summary>
    /// Event bus channels of skills, dispatched in the owner's context.
    /// </summary>
    public class SkillEvents
    {
        public static readonly EventBusEvent<BaseSkill> ACTIVE_SKILL_INIT = new EventBusEvent<BaseSkill>();
    }
}
