/*
 * An interaction requirement that is met only while the given resource node config reports that it
 * can be harvested. The config is stored once and checked on each IsMet call.
 */
using Oblelin.Game.ResourceNodes;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public class ResourceNodeUnlockedRequirement : BaseInteractionRequirement
    {
        private readonly ResourceNodeConfig m_config;

        public override InteractionRequirementType RequirementType 
            => InteractionRequirementType.ResourceNodeUnlocked;
        
        public ResourceNodeUnlockedRequirement(ResourceNodeConfig config)
        {
            m_config = config;
        }

        public override bool IsMet() => 
            m_config.CanBeHarvested();
    }
}
