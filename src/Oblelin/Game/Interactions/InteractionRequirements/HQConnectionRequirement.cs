using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    /// <summary>
    /// Passes if the entity is the HQ, does not require a connection to the HQ, or is already connected.
    /// </summary>
    public class HQConnectionRequirement : BaseInteractionRequirement
    {
        private readonly Entity m_entity;
        
        public override InteractionRequirementType RequirementType => InteractionRequirementType.HQConnection;

        public HQConnectionRequirement(Entity entity)
        {
            m_entity = entity;
        }
        
        public override bool IsMet()
        {
            return m_entity.Has<HQBuildingComponent>() 
                || !m_entity.Has<RequireConnectionToHQComponent>() 
                || m_entity.Has<ConnectedBuildingComponent>();
        }
    }
}
