/*
 * Component carrying placement position, rotation, an Animate flag and an AddSource, which
 * defaults to NONE.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.Building;

public struct BuildingPlacementInitComponent : IComponentData
{
	public float3 Position;
	public quaternion Rotation;
	public bool Animate;
	public AddSource Source;
}
