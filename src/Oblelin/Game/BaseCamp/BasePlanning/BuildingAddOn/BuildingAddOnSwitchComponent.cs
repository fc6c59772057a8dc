/*
 * Component holding a single integer add-on index.
 */
using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;

public struct BuildingAddOnSwitchComponent : IComponentData
{
    public int AddOnIndex;
}
