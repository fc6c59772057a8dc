/*
 * Component holding start and end int2 positions together with a foundation type and a terrain
 * flags mask.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Unity.Mathematics;

namespace Oblelin.Game.BaseCamp.BasePlanning;

public struct FoundationBuildStateComponent : Unity.Entities.IComponentData
{
	public int2 StartPosition;
	public int2 EndPosition;
	public FoundationType FoundationType;
	public TerrainType TerrainType;
}
