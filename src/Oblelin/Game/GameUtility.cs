/*
 * Finds the HQ building entity and derives a standing point at the centre of its entry tiles,
 * snapped onto the NavMesh, facing away from the centre of its occupied tiles. One method moves
 * the player's CharacterController there; the other only returns the pose, or false when no HQ
 * entity exists.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;

using Oblelin.Engine;
using UnityEngine.AI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game
{
    public static class GameUtility
    {
        public static void TeleportPlayerToHq()
        {
            // The query requires the HQ tag plus both tile components, so an HQ without entry or
            // occupied tiles is not matched.
            EntityQuery hqQuery = ECS.GetEntityQuery(new EntityQueryDesc()
                    {All = new[] {ComponentType.ReadOnly<HQBuildingComponent>(), ComponentType.ReadOnly<EntryTilesComponent>(), ComponentType.ReadOnly<OccupiedTilesComponent>()}});

            EntryTilesComponent hqEntryTilesComponent = hqQuery.GetFirst<EntryTilesComponent>();
            OccupiedTilesComponent hqOccupiedTilesComponent = hqQuery.GetFirst<OccupiedTilesComponent>();

            Vector2 entryRectCenter = hqEntryTilesComponent.EntryRect.center;
            // Tile rects are 2D, so their x and y become world x and z, with height starting at 0.
            Vector3 position = new Vector3(entryRectCenter.x, 0, entryRectCenter.y);

            // Searches within 1 unit for a NavMesh point; if none is found, the position keeps
            // height 0.
            if (NavMesh.SamplePosition(position, out NavMeshHit hit, 1f, NavMesh.AllAreas))
            {
                position = hit.position;
            }

            Vector2 occupiedTilesCenter = hqOccupiedTilesComponent.OccupiedTiles.center;
            Vector3 targetPosition = new Vector3(occupiedTilesCenter.x, position.y, occupiedTilesCenter.y);
            // Using the entry height for both points keeps the direction flat, and pointing from
            // occupied centre to entry centre faces outward: occupied (10, 5) and entry (10, 12)
            // give (0, 0, 7), normalised to (0, 0, 1).
            Vector3 targetDirection = position - targetPosition;
            targetDirection.Normalize();
            Quaternion rotation = Quaternion.LookRotation(targetDirection, Vector3.up);

            CharacterController characterController = Singleton<GameData>.Instance.Player.GetComponent<CharacterController>();
            // Disabling the controller around the move stops it from keeping its own position over
            // the new transform values.
            characterController.enabled = false;
            characterController.transform.rotation = rotation;
            characterController.transform.position = position;
            characterController.enabled = true;
        }

        public static bool TryGetHQPosition(out Vector3 position, out Quaternion rotation)
        {
            EntityQuery hqQuery = ECS.GetEntityQuery(new EntityQueryDesc()
                    {All = new[] {ComponentType.ReadOnly<HQBuildingComponent>(), ComponentType.ReadOnly<EntryTilesComponent>(), ComponentType.ReadOnly<OccupiedTilesComponent>()}});

            // Counting first lets an absent HQ return false with zero position and identity
            // rotation.
            if (hqQuery.CalculateEntityCount() == 0)
            {
                position = Vector3.zero;
                rotation = Quaternion.identity;
                return false;
            }

            EntryTilesComponent hqEntryTilesComponent = hqQuery.GetFirst<EntryTilesComponent>();
            OccupiedTilesComponent hqOccupiedTilesComponent = hqQuery.GetFirst<OccupiedTilesComponent>();

            Vector2 entryRectCenter = hqEntryTilesComponent.EntryRect.center;
            position = new Vector3(entryRectCenter.x, 0, entryRectCenter.y);

            if (NavMesh.SamplePosition(position, out NavMeshHit hit, 1f, NavMesh.AllAreas))
            {
                position = hit.position;
            }

            Vector2 occupiedTilesCenter = hqOccupiedTilesComponent.OccupiedTiles.center;
            Vector3 targetPosition = new Vector3(occupiedTilesCenter.x, position.y, occupiedTilesCenter.y);
            Vector3 targetDirection = position - targetPosition;
            targetDirection.Normalize();
            rotation = Quaternion.LookRotation(targetDirection, Vector3.up);

            return true;
        }
    }
}
