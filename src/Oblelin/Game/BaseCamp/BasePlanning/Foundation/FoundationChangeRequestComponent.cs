/*
 * Component carrying a RectInt area, a foundation type, a terrain flags mask that may combine
 * several terrains, and NoOverride and Animate flags.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation;

public struct FoundationChangeRequestComponent : IComponentData
{
	public RectInt Rect;

	public FoundationType FoundationType;

	public TerrainType TerrainType;

	public bool NoOverride;

	public bool Animate;
}
