/*
 * Links an aura entity to a building entity with a positive or negative highlight.
 */
namespace Oblelin.Game.BaseCamp;

using Unity.Entities;

public struct AuraToBuildingComponent : IComponentData
{
	public Entity AuraEntity;
	public Entity BuildingEntity;
	public HighlightType HighlightType;
}
