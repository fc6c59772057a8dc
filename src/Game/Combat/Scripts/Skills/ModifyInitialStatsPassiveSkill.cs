/*
 * Adds a formula-computed amount to one of the owner's initial combat stats. Init applies it
 * immediately and again on every INITIAL_STATS_UPDATED event in the owner's context. Destroy stops
 * listening and subtracts the last computed amount.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class ModifyInitialStatsPassiveSkill : BasePassiveSkill<ModifyInitialStatsPassiveSkillConfig>
    {
        private float m_value;
        
        public ModifyInitialStatsPassiveSkill(ModifyInitialStatsPassiveSkillConfig config) : base(config)
        {
        }
        
        public override void Init()
        {
            base.Init();

            OnInitialStatsUpdated(Owner.Value);
            // The listener is keyed by Owner.GetHashCode(), and Destroy removes it using the same
            // context.
            EventBus.WithContext(Owner.GetHashCode()).AddListener<Game.General.Scripts.Player.Base.BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED, OnInitialStatsUpdated);
        }

        public override void Destroy()
        {
            base.Destroy();
            EventBus.WithContext(Owner.GetHashCode()).RemoveListener<Game.General.Scripts.Player.Base.BaseCharacterLogic>(CharacterEvents.INITIAL_STATS_UPDATED, OnInitialStatsUpdated);
            
            RevertInitialStats();
        }

        private void OnInitialStatsUpdated(Game.General.Scripts.Player.Base.BaseCharacterLogic characterLogic)
        {
            // m_value keeps the latest amount so RevertInitialStats can subtract it.
            m_value = SkillUtils.Calculate(this, Config.Formula);
            Owner.Value.InitialCombatStats[Config.StatKey] += m_value;
        }
        
        private void RevertInitialStats()
        {
            Owner.Value.InitialCombatStats[Config.StatKey] -= m_value;
        }

        public override bool Execute()
        {
            return false;
        }
    }
}
