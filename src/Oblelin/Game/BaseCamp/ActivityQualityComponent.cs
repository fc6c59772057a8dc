/*
 * Float quality value kept as system state, so it outlives entity destruction until removed.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct ActivityQualityComponent : IConfigSystemStateComponentData, IConfigComponentData, ISystemStateComponentData
{
	public float Value;
}
