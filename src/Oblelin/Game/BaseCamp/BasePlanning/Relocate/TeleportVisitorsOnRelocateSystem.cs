/*
 * Moves player characters out of a building's footprint when the building is about to be removed
 * or when a relocation is done. The listeners are registered statically at load through
 * RuntimeInitializeOnLoadMethod, so they do not depend on this system running, and OnUpdate is
 * empty. A finished relocation clears both the old footprint (OldOccupiedTilesComponent) and the
 * new one (OccupiedTilesComponent).
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.Visitor;
using Game.General.Scripts.Player;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Relocate
{
    public class TeleportVisitorsOnRelocateSystem : SystemBase
    {
        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            EventBus.AddListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, TeleportVisitorsFromNewPosition);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, TeleportVisitorsFromBuilding);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.RELOCATE_BUILDING_DONE, TeleportVisitorsFromNewPosition);
        }

        private static void TeleportVisitorsFromNewPosition(Entity entity)
        {
            RectInt rect = ECS.Get<OccupiedTilesComponent>(entity).OccupiedTiles;
            TeleportVisitorInsideRect(rect, entity);
        }

        private static void TeleportVisitorInsideRect(RectInt rect, Entity entity)
        {
            Vector2Int size = rect.size;
            Vector3 center = rect.center.ToVector3XZ();
            // The box covers 80% of the footprint with a half height of 8. Example: a 4x2
            // footprint gives half extents (1.6, 8, 0.8).
            Vector3 halfExtends = new Vector3(size.x * 0.5f, 10f, size.y * 0.5f) * 0.8f;
            foreach (Collider collider in Physics.OverlapBox(center, halfExtends))
            {
                PlayerCharacterLogic playerCharacterLogic = collider.GetComponentInParent<PlayerCharacterLogic>();
                // The interaction-reset flag is set before the character is moved.
                if (playerCharacterLogic != null && playerCharacterLogic is IInteractionReset interactionReset)
                {
                    interactionReset.NeedsReset = true;
                }
                if (playerCharacterLogic != null)
                {
                    // Runs once per overlapping collider, so a character with several colliders in
                    // the box is teleported once for each of them.
                    TeleportCharacterHelper.TeleportToBuildingEntryTiles(playerCharacterLogic, entity);
                }
            }
        }

        private static void TeleportVisitorsFromBuilding(Entity entity)
        {
            RectInt rect = ECS.Get<OldOccupiedTilesComponent>(entity).OccupiedTiles;
            TeleportVisitorInsideRect(rect, entity);
        }

        protected override void OnUpdate()
        {
        }
    }
}
