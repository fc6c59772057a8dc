/*
 * Flags enum of terrain bits; Ground, Water and Desert combine by OR, and Any sets all eight low
 * bits.
 */
using System;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation;

[Flags]
public enum TerrainType
{
	Any = 0xFF,
	None = 0,
	Ground = 1,
	Water = 2,
	Desert = 4
}
