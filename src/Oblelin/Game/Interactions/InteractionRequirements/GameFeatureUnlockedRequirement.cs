/*
 * Requirement that is met when game data reports the feature given at construction as unlocked. It
 * has no consume step, so meeting it costs nothing.
 */
using Oblelin.Engine;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public class GameFeatureUnlockedRequirement : BaseInteractionRequirement
    {
        private readonly GameFeature m_feature;
        
        public override InteractionRequirementType RequirementType => InteractionRequirementType.GameFeature;

        public GameFeatureUnlockedRequirement(GameFeature feature)
        {
            m_feature = feature;
        }
        
        public override bool IsMet()
        {
            return Singleton<GameData>.Instance.IsFeatureUnlocked(m_feature);
        }
    }
}
