/*
 * Config component giving an aura a float radius and a flag marking it global.
 */
namespace Oblelin.Game.BaseCamp;

using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

public struct AuraComponent : IConfigComponentData
{
	public float Radius;

	public bool IsGlobal;
}
