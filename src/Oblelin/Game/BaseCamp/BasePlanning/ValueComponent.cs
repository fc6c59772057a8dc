/*
 * Config component holding a single integer value.
 */
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.BaseCamp.BasePlanning;

public struct ValueComponent : IConfigComponentData
{
	public int Value;
}
