/*
 * Config component whose integer Value is marked NonSerialized, so Unity and .NET serialization
 * skip it.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.BaseCamp.BasePlanning;

public struct AccumulatedValueComponent : IConfigComponentData
{
	[NonSerialized]
	public int Value;
}
