/*
 * Requirement checked against an ECS entity. A recycler building always passes, and any other
 * entity passes unless it carries the insufficient energy supply component. Nothing is consumed.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Oblelin.Game.Production.Recycling;
using Unity.Entities;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public class EnergyRequirement : BaseInteractionRequirement
    {
        private readonly Entity m_entity;
        
        public override InteractionRequirementType RequirementType => InteractionRequirementType.Energy;

        public EnergyRequirement(Entity entity)
        {
            m_entity = entity;
        }
        
        public override bool IsMet()
        {
            return m_entity.Has<RecyclerBuildingComponent>() || !m_entity.Has<InsufficientEnergySupplyComponent>();
        }
    }
}
