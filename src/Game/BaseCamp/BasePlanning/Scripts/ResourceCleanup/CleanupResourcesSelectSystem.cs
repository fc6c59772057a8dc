/*
 * Runs each frame while the cleanup state entity exists. It turns the drag cells on the
 * CleanupStateComponent into a grid rect, finds the resource nodes inside it through the zone's
 * quad tree, and writes the rect and nodes back to the component for BasePlanningCleanupState. The
 * rect is drawn with the hologram material when it holds nodes the action points can pay for, and
 * with the blocked material otherwise. Found nodes are highlighted after the previous frame's
 * highlights are cleared. When the system stops running, it removes the remaining highlights.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.UI;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.ResourceNodes;
using Game.Harvesting.Scripts;
using Oblelin.Game.ActionPoint;

namespace Game.BaseCamp.BasePlanning.Scripts.ResourceCleanup
{
    using static BasePlanningConfig;
    
    [UpdateInGroup(typeof(CurrentZoneSystemGroup))]
    public partial class CleanupResourcesSelectSystem : MainThreadSystemBase
    {
        private Camera m_camera;
        /// <summary>
        /// Nodes highlighted on the last update. The same list object is handed to the component,
        /// so the state's Clear also empties it.
        /// </summary>
        private List<Entity> m_resourcesInRange = new List<Entity>();
        private CurrentZoneSystemGroup m_zoneProvider;
        private ResourceSystem m_resourceSystem;
        
        protected override void OnStartRunning()
        {
            base.OnStartRunning();

            m_camera = Camera.main;
            m_resourceSystem = ECS.GetExistingSystem<ResourceSystem>();

            EntityQuery zoneManagerQuery = EntityManager.CreateEntityQuery(
                ComponentType.ReadOnly<CurrentZoneComponent>(),
                ComponentType.ReadOnly<MapSettingsComponent>()
            );
            
            m_zoneProvider = World.GetExistingSystem<CurrentZoneSystemGroup>();
            // The system runs only while a zone with map settings exists and a single
            // CleanupStateComponent exists, which holds only while the cleanup state's entity is
            // alive.
            RequireForUpdate(zoneManagerQuery);
            RequireSingletonForUpdate<CleanupStateComponent>();
        }

        protected override void OnStopRunning()
        {
            base.OnStopRunning();

            // Runs when those requirements stop holding, for example when the state destroys its
            // entity, so highlights do not outlive the mode.
            RemoveHighlightResources(m_resourcesInRange);
            m_resourcesInRange.Clear();
        }

        void HighlightResources(List<Entity> resources)
        {
            for (int i = 0; i < resources.Count; ++i)
            {
                HarvesterHelper.HighlightResourceNode(resources[i]);
            }
        }

        void RemoveHighlightResources(List<Entity> resources)
        {
            for (int i = 0; i < resources.Count; ++i)
            {
                HarvesterHelper.RemoveHighlightFromResourceNode(resources[i]);
            }
        }

        protected override void OnUpdate()
        {
            // The zone's tree is made by ResourceSystem from the resources' spawn request, which
            // can come a frame after the zone's map settings.
            if(!m_zoneProvider.TryGetMapSettings(out MapSettingsComponent mapSettings) || !m_resourceSystem.TryGetResources(m_zoneProvider.ZoneId, out QuadTree<Entity> tree))
                return;
            
            float3 cameraPosition = m_camera.transform.position;

            Entities.ForEach((Entity entity, CleanupStateComponent stateComponent, in MouseGridPositionComponent mouseComponent) =>
            {
                // While the pointer is over UI, nothing is drawn or updated, and the last
                // highlights stay in place.
                if (OblelinInputModule.IsOverUIElement())
                    return;
                
                int2 start = stateComponent.SnappedGridPositionStart;
                int2 end = stateComponent.SnappedGridPositionEnd;

                //Dont show when user hasnt selected a proper position
                if(!IsMouseSnappedPositionValid(start) || !IsMouseSnappedPositionValid(end))
                    return;
                
                RectInt rect = GetRect(start, end, mapSettings.GridSize);
                
                //Get Resources inside rect
                RemoveHighlightResources(m_resourcesInRange);
                m_resourcesInRange = GetResourcesInRect(tree, rect);
                
                //Set data so other systems can work with them
                stateComponent.SelectedResourceNodes = m_resourcesInRange;
                stateComponent.SelectedRect = rect;

                // If the list is empty, the AP check is skipped and the blocked material is
                // chosen.
                Material holoMaterial = m_resourcesInRange.Count > 0 && HasEnoughAP(m_resourcesInRange) ? 
                    SingletonScriptableObject<BasePlanningConfig>.Instance.HologramMaterial : 
                    SingletonScriptableObject<BasePlanningConfig>.Instance.BlockedMaterial;

                BasePlanningRenderer.DrawTile(m_camera, rect, holoMaterial, Quaternion.identity, mapSettings);

                HighlightResources(m_resourcesInRange);
            }).WithoutBurst().Run();
        }

        private List<Entity> GetResourcesInRect(QuadTree<Entity> tree, RectInt rect)
        {
            List<Entity> returnList = new List<Entity>();

            List<Entity> foundList = new List<Entity>();

            // Queries the tree with the rect's corners in grid units.
            tree.QueryData(new float2(rect.min.x, rect.min.y), new float2(rect.max.x, rect.max.y), foundList);
            foreach(Entity entity in foundList)
            {
                // Nodes in the stump stage are left out, so they are never highlighted, counted in
                // the cost or cleaned up.
                if (EntityManager.HasComponent<StumpStageComponent>(entity))
                    continue;
                
                returnList.Add(entity);
            }

            return returnList;
        }

        private bool HasEnoughAP(List<Entity> resources)
        {
            uint cost = HarvesterHelper.GetCleanupCost(resources);
            return Singleton<ActionPointManager>.Instance.CanSpendActionPoint(cost);
        }

        private RectInt GetRect(int2 start, int2 end, int2 gridSize)
        {
            // Either corner can be the drag start. For example, start (6,2), end (2,4) and grid
            // size (2,2) give min (2,2) and max (6,4). The rect is then x 2, y 2, width 6 and
            // height 4, since one cell size is added so the far cell is covered.
            int2 min =  math.min(start, end);
            int2 max = math.max(start, end);

            return new RectInt(min.x, min.y, max.x - min.x + gridSize.x, max.y - min.y + gridSize.y);
        }

        private bool IsMouseSnappedPositionValid(int2 position)
        {
            //Offmap positions == -1
            return position.x > -1 && position.y > -1;
        }
    }
}
