using Unity.Entities;

namespace Oblelin.Game.BaseCamp.BasePlanning.Terrain;

/// <summary>
/// Fieldless; zone entities carrying it are skipped by MapTerrainSystem's setup pass.
/// </summary>
public struct TerrainComponent : IComponentData
{
}
