/*
 * Adds a flat bonus, ValuePerLevel times the owner's skill level, to one initial combat stat. The
 * level is read once in Init. The bonus is applied right away and again each time
 * INITIAL_STATS_UPDATED fires in the owner's context. Destroy removes the listener and then
 * subtracts the last applied bonus.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player.Base;

namespace Game.Combat.Scripts.Skills
{
    public class MasteryPassiveSkill : BasePassiveSkill<MasteryPassiveSkillConfig>
    {
        private float m_value;
        private int m_skillLevel;
        
        public MasteryPassiveSkill(MasteryPassiveSkillConfig config) : base(config) { }

        public override void Init()
        {
            base.Init();
            
            // The level is read once here, so later level changes are not picked up by this
            // instance.
            m_skillLevel = Owner.Value.SkillTree.GetSkillLevel(Config);
            
            // Applied once right away, without waiting for the first event.
            OnInitialStatsUpdated(Owner.Value);
            
            // This context is keyed by the owner's hash code rather than by the owner itself.
            EventBus.WithContext(Owner.GetHashCode()).AddListener<BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED, OnInitialStatsUpdated);
        }

        public override void Destroy()
        {
            base.Destroy();
            
            // The listener is removed before the revert, so no event can add the bonus back after
            // it is taken off.
            EventBus.WithContext(Owner.GetHashCode()).RemoveListener<BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED, OnInitialStatsUpdated);
            
            RevertInitialStats();
        }

        private void OnInitialStatsUpdated(BaseCharacterLogic characterLogic)
        {
            // ValuePerLevel 0.5 at level 3 gives 1.5, which is added to InitialCombatStats[Stat]
            // and remembered for the revert.
            m_value = Config.ValuePerLevel * m_skillLevel;
            Owner.Value.InitialCombatStats[Config.Stat] += m_value;
        }
        
        private void RevertInitialStats()
        {
            Owner.Value.InitialCombatStats[Config.Stat] -= m_value;
        }

        public override bool Execute()
        {
            return false;
        }
    }
}
