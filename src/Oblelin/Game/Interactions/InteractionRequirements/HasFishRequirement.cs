/*
 * Requirement that asks the fish manager passed at construction whether it has fish. It only
 * checks and consumes nothing, so no fish are removed here.
 */
using Oblelin.Game.Fishing;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public class HasFishRequirement : BaseInteractionRequirement
    {
        private readonly FishManager m_fishManager;
        
        public override InteractionRequirementType RequirementType => InteractionRequirementType.HasFish;

        public HasFishRequirement(FishManager fishManager)
        {
            m_fishManager = fishManager;
        }
        
        public override bool IsMet()
        {
            return m_fishManager.HasFish();
        }
    }
}
