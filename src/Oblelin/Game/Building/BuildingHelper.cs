using Oblelin.Game.General.Building;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Building;

public static class BuildingHelper
{
    /// <summary>
    /// Tiles of a placed building, or the tiles a placement preview would take; an empty rect
    /// for an entity with neither.
    /// </summary>
    public static RectInt GetOccupiedTiles(EntityManager entityManager, Entity building)
    {
        if (entityManager.HasComponent<OccupiedTilesComponent>(building))
        {
            return entityManager.GetComponentData<OccupiedTilesComponent>(building).OccupiedTiles;
        }

        if (entityManager.HasComponent<CalculatedOccupiedTilesComponent>(building))
        {
            return entityManager.GetComponentData<CalculatedOccupiedTilesComponent>(building).Value;
        }

        return default;
    }
}
