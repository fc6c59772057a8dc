/*
 * Harvest data: the character entity in a harvest interaction, and the amount gathered when
 * harvesting finishes.
 */
using Unity.Entities;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Harvesting
{
    public struct HarvestInteractionComponent : IComponentData
    {
        public Entity Character;
    }

    public struct HarvestFinishedData
    {
        public int HarvestedAmount;
    }
}
