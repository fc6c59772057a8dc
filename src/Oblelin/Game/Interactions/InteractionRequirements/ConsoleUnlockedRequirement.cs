/*
 * Requirement that is met when game data reports the console type given at construction as
 * unlocked. It keeps the base no-op Consume, so consuming it changes nothing.
 */
using Oblelin.Engine;
using Oblelin.Game.Building.Interactions;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public class ConsoleUnlockedRequirement : BaseInteractionRequirement
    {
        private readonly BuildingConsoleType m_consoleType;
        
        public override InteractionRequirementType RequirementType => InteractionRequirementType.ConsoleUnlocked;

        public ConsoleUnlockedRequirement(BuildingConsoleType type)
        {
            m_consoleType = type;
        }
        
        public override bool IsMet()
        {
            return Singleton<GameData>.Instance.IsConsoleTypeUnlocked(m_consoleType);
        }
    }
}
