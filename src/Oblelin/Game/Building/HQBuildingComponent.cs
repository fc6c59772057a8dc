using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Unity.Entities;

namespace Oblelin.Game.Building;

/// <summary>
/// Stays on the entity after its BuildingComponent is gone, so the removal of a headquarters is
/// seen.
/// </summary>
public struct HQBuildingComponent : IConfigSystemStateComponentData, IConfigComponentData, ISystemStateComponentData
{
}
