/*
 * Component carrying an initial position and rotation and whether the init source is Default or
 * Derelict.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.Building;

public struct BuildingInitComponent : IComponentData
{
	public float3 Position;
	public quaternion Rotation;
	public BuildingInitSource InitSource;
}
