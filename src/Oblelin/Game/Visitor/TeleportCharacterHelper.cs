/*
 * Moves a player character to a walkable spot. The spot can be a random tile in a building's entry
 * rectangle, the HQ's entry rectangle, or a random interactable in the room the character lives
 * in. All three paths end in TryTeleportTo, which snaps the target to the nearest NavMesh point
 * within 10 units and fails if there is none. The HQ is found by a query that requires
 * HQBuildingComponent, EntryTilesComponent and OccupiedTilesComponent. GetHQEntryTilePosition uses
 * the same query to return a snapped centre point instead of moving anything.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.Visitor
{
    public static class TeleportCharacterHelper
    {
        /// <summary>
        /// Search radius for NavMesh.SamplePosition in TryTeleportTo; a target farther than this
        /// from any NavMesh surface cannot be used.
        /// </summary>
        private const float NAVMESH_SAMPLE_DISTANCE = 10;

        public static bool TeleportToBuildingEntryTiles(global::Game.General.Scripts.Player.PlayerCharacterLogic characterLogic,
            Entity buildingEntity)
        {
            // The method returns false without moving the character when the building has no entry
            // tiles.
            if (!ECS.Has<EntryTilesComponent>(buildingEntity))
            {
                Debug.LogWarning("Trying to teleport visitors inside the building which doesn't have entry tiles!");
                return false;
            }
            
            var entryRect = ECS.Get<EntryTilesComponent>(buildingEntity).EntryRect;
            Vector2Int randomPos = GridUtils.RandomPositionInsideRect(entryRect);
            // The grid cell's y maps to world Z at height 0. NavMesh sampling later supplies the
            // real ground height.
            var targetPos = new Vector3(randomPos.x, 0, randomPos.y);
            
            return TryTeleportTo(characterLogic, targetPos);
        }

        public static bool TeleportToHqEntryTiles(global::Game.General.Scripts.Player.PlayerCharacterLogic characterLogic)
        {
            var hq = GetHqBuilding();

            // GetHqBuilding returns Entity.Null when no entity matches the HQ query.
            if (hq == Entity.Null)
            {
                return false;
            }

            if (!ECS.Has<EntryTilesComponent>(hq))
            {
                return false;
            }

            var entryRect = ECS.Get<EntryTilesComponent>(hq).EntryRect;
            Vector2Int randomPos = GridUtils.RandomPositionInsideRect(entryRect);
            var targetPos = new Vector3(randomPos.x, 0, randomPos.y);

            return TryTeleportTo(characterLogic, targetPos);
        }

        public static void TeleportToRandomInteraction(global::Game.General.Scripts.Player.PlayerCharacterLogic characterLogic)
        {
            Entity characterEntity = characterLogic.CharacterEntity;

            // Characters without a LivingComponent have no room to search, so they stay where they
            // are. The void return gives the caller no signal of this.
            if (!ECS.Has<LivingComponent>(characterEntity))
            {
                return;
            }

            if (VisitorInteractable.TryGetRandomInteraction(
                ECS.Get<LivingComponent>(characterEntity).LivingAtRoom,
                out VisitorInteractable interactable,
                false))
            {
                // The success flag from TryTeleportTo is discarded, so a failed snap leaves the
                // character in place without notice.
                TryTeleportTo(characterLogic, interactable.transform.position);
            }
        }

        public static Entity GetHqBuilding()
        {
            var hqQuery = ECS.GetEntityQuery(new EntityQueryDesc
            {
                All = new[]
                {
                    ComponentType.ReadOnly<HQBuildingComponent>(),
                    ComponentType.ReadOnly<EntryTilesComponent>(),
                    ComponentType.ReadOnly<OccupiedTilesComponent>()
                }
            });

            var building = hqQuery.ToEntityArray(Allocator.TempJob);

            // The finally block disposes the TempJob array on both return paths.
            try
            {
                if (building.Length == 0)
                {
                    return Entity.Null;
                }

                // If several entities match, the first in query order is taken.
                return building[0];
            }
            finally
            {
                building.Dispose();
            }
        }

        private static bool TryTeleportTo(global::Game.General.Scripts.Player.PlayerCharacterLogic characterLogic, Vector3 position)
        {
            // On success, hit.position is the closest NavMesh point within NAVMESH_SAMPLE_DISTANCE
            // of the target.
            if (!NavMesh.SamplePosition(position, out NavMeshHit hit, NAVMESH_SAMPLE_DISTANCE, NavMesh.AllAreas))
            {
                return false;
            }

            // GetComponentInParent checks this object first and then its ancestors.
            CharacterController controller = characterLogic.GetComponentInParent<CharacterController>();

            // An enabled CharacterController overrides direct transform writes, so it is switched
            // off around the position change and then re-enabled.
            controller.enabled = false;
            controller.transform.position = hit.position;
            controller.enabled = true;
            return true;
        }

        public static Vector3 GetHQEntryTilePosition()
        {
            var entryRect = EntityQueryExtensions.GetFirst<EntryTilesComponent>(
                ECS.GetEntityQuery(new EntityQueryDesc
                {
                    All = new[]
                    {
                        ComponentType.ReadOnly<HQBuildingComponent>(),
                        ComponentType.ReadOnly<EntryTilesComponent>(),
                        ComponentType.ReadOnly<OccupiedTilesComponent>()
                    }
                })).EntryRect;

            Vector2 entryRectCenter = entryRect.center;
            Vector3 center = new Vector3(entryRectCenter.x, 0, entryRectCenter.y);

            // This uses a 1-unit radius instead of NAVMESH_SAMPLE_DISTANCE. If no point is found,
            // the unsnapped centre at height 0 is returned.
            if (UnityEngine.AI.NavMesh.SamplePosition(
                center,
                out UnityEngine.AI.NavMeshHit hit,
                1f,
                UnityEngine.AI.NavMesh.AllAreas))
            {
                center = hit.position;
            }

            return center;
        }
    }
}
