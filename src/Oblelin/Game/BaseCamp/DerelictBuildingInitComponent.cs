/*
 * Component carrying an initial float3 position and quaternion rotation.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.BaseCamp;

public struct DerelictBuildingInitComponent : IComponentData
{
	public float3 Position;
	public quaternion Rotation;
}
