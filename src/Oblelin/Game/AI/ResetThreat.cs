/*
 * Wipes the owner's threat list, then culls threats beyond the aggro-lost range from its combat
 * settings, and succeeds at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Character;

namespace Oblelin.Game.AI
{
    public class ResetThreat : Action
    {
        private ThreatManager m_threatManager = null;
        private AICombatSettingsComponent m_combatSettings = default;

        public override void OnAwake()
        {
            m_threatManager = GetComponent<ThreatManager>();
            m_combatSettings = GetComponent<AICharacterLogic>().CombatSettings;
        }

        public override TaskStatus OnUpdate()
        {
            // Without a ThreatManager on the object, the task does nothing but still succeeds.
            if( m_threatManager != null )
            {
                m_threatManager.ClearThreats();
                m_threatManager.CullThreatsByDistance( m_combatSettings.AggroLostRange );
            }
            return TaskStatus.Success;
        }
    }
}
