/*
 * Component carrying a float3 position and quaternion rotation.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.Building;

public struct BuildingPlacedComponent : IComponentData
{
	public float3 Position;
	public quaternion Rotation;
}
