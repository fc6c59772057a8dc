/*
 * Component holding an Activity type; as system state it stays on a destroyed entity until removed
 * explicitly.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.BaseCamp;

public struct ActivityAuraComponent : IConfigSystemStateComponentData, IConfigComponentData, ISystemStateComponentData
{
	public Activity ActivityType;
}
