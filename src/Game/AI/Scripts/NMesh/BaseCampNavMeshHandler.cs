/*
 * Rebuilds the base camp's navigation mesh when buildings change. The base class runs the rebuild
 * and merges requests that arrive during one. Each subscribe in OnEnable has a matching
 * unsubscribe in OnDisable with the same type, event and handler. The foundation-modified and
 * before-removed handlers are empty, so those events never start a rebuild.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;

namespace Game.AI.Scripts.NMesh
{
    public class BaseCampNavMeshHandler : NavMeshHandler
    {
        /// <summary>
        /// Replaces the base OnEnable and always requests a rebuild, which also covers any rebuild
        /// left pending by a disable.
        /// </summary>
        protected override void OnEnable()
        {
            UpdateSurface();
            EventBus.AddListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.AddListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBeforeRemovedBuilding);
            EventBus.AddListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
            EventBus.AddListener<Rect>(FoundationEvents.FOUNDATION_MODIFIED, OnFoundationInstantiated);
            EventBus.AddListener<BuildingAddOnController>(BuildingEvents.ADDON_INSTANTIATED, OnAddOnInstantiated);
            EventBus.AddListener<(Entity entity, RectInt newCoordinates)>(RelocateBuildingEvent.UPDATE_NAV_MESH, OnBuildingRelocationEnd);
            EventBus.AddListener<Entity>(BuildingEvents.CONSTRUCTION_SITE_INSTANTIATED, OnConstructionSiteInstantiated);
        }

        protected override void OnDisable()
        {
            // Runs first so a rebuild in progress is stopped and its shared counter released
            // before the listeners go.
            base.OnDisable();
            EventBus.RemoveListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
            EventBus.RemoveListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBeforeRemovedBuilding);
            EventBus.RemoveListener<EntityConfig>(BuildingEvents.REMOVED, OnBuildingRemoved);
            EventBus.RemoveListener<Rect>(FoundationEvents.FOUNDATION_MODIFIED, OnFoundationInstantiated);
            EventBus.RemoveListener<BuildingAddOnController>(BuildingEvents.ADDON_INSTANTIATED, OnAddOnInstantiated);
            EventBus.RemoveListener<(Entity entity, RectInt newCoordinates)>(RelocateBuildingEvent.UPDATE_NAV_MESH, OnBuildingRelocationEnd);
            EventBus.RemoveListener<Entity>(BuildingEvents.CONSTRUCTION_SITE_INSTANTIATED, OnConstructionSiteInstantiated);
        }

        private void OnFoundationInstantiated(Rect rect)
        {
        }

        private void OnBuildingRelocationEnd((Entity entity, RectInt newCoordinates) args)
        {
            UpdateSurface();
        }

        private void OnBuildingInstantiated(BuildingController controller)
        {
            UpdateSurface();
        }

        private void OnBeforeRemovedBuilding(Entity buildingEntity)
        {
        }

        /// <summary>
        /// Rebuilding after removal, not before it, keeps the removed building's geometry out of
        /// the mesh.
        /// </summary>
        private void OnBuildingRemoved(EntityConfig buildingEntityConfig)
        {
            UpdateSurface();
        }

        private void OnAddOnInstantiated(BuildingAddOnController controller)
        {
            UpdateSurface();
        }

        private void OnConstructionSiteInstantiated(Entity entity)
        {
            UpdateSurface();
        }
    }
}
