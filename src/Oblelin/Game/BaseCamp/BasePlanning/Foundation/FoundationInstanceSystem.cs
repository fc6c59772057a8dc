/*
 * Keeps Unity GameObjects for foundations in step with the foundation type that terrain data asks
 * for in each grid square. OnCreate builds a lookup from a foundation and terrain key to a prefab.
 * OnUpdate runs only when a flagged map entity exists. It then compares each square's wanted type
 * with the instance recorded in FoundationInstancesComponent, and spawns, replaces or animates out
 * objects. Afterwards it clears the flag and dispatches FOUNDATION_MODIFIED with the bounding
 * rectangle of the changed squares. SetContainer has to be called before any square is created,
 * since new instances are parented to the container's transform.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.Building;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    public class FoundationInstanceSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Parent for every spawned foundation object; replacing it destroys the previous container
        /// GameObject, and its children with it.
        /// </summary>
        private GameObject m_container;

        /// <summary>
        /// Filled once in OnCreate, keyed by GridUtils.GetFoundationKey(foundation type, terrain
        /// type).
        /// </summary>
        Dictionary<int, GameObject> m_foundationPrefabs = new Dictionary<int, GameObject>();

        protected override void OnCreate()
        {
            base.OnCreate();
            
            // The system updates only when both queries match; the ForEach below also needs all of
            // its components on one entity.
            RequireForUpdate(EntityManager.CreateEntityQuery(
                ComponentType.ReadOnly<CurrentZoneComponent>(),
                ComponentType.ReadOnly<MapSettingsComponent>()
            ));

            // UpdateFoundationDataComponent acts as a one-shot request: OnUpdate removes it after
            // processing, so nothing happens until it is added again.
            RequireForUpdate(EntityManager.CreateEntityQuery(
                ComponentType.ReadWrite<UpdateFoundationDataComponent>(),
                ComponentType.ReadOnly<FoundationInstancesComponent>(),
                ComponentType.ReadOnly<MapTerrainData>()
            ));
            
            CreateFoundationPrefabsMap();
        }

        public void SetContainer(GameObject container)
        {
            if (m_container != null)
            {
                UnityEngine.Object.Destroy(m_container);
            }

            m_container = container;
        }

        private void CreateFoundationPrefabsMap()
        {
            var data = EntityManager.CreateEntity();
            var configs = SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsCached<FoundationConfig>();

            foreach (var config in configs)
            {
                // Dictionary.Add throws on a repeated key, so each foundation and terrain pair may
                // have only one config.
                m_foundationPrefabs.Add(GridUtils.GetFoundationKey(config.FoundationType, config.TerrainType), config.Prefab);
            }
        }

        protected override void OnUpdate()
        {
            // Removing the flag is a structural change, so it is recorded here and applied by
            // Playback after iteration ends.
            var ecb = new EntityCommandBuffer(Allocator.Temp);

            Entities
                .ForEach(
                    (Entity entity, FoundationInstancesComponent foundationInstances, in DynamicBuffer<MapTerrainData> mapTerrainData, in MapSettingsComponent mapSettings, in UpdateFoundationDataComponent updateFoundationDataComponent) =>
                    {
                        // Stays null when no square changed, which suppresses the event below.
                        Rect? changerRect = null;
                        // The array is shared by reference, so writes through this local update
                        // the component's own array.
                        var foundationInstanceArray = foundationInstances.Value;
                        // Steps by GridSize to visit the origin of each grid square; MapSize.x 8
                        // with GridSize.x 2 visits x = 0, 2, 4 and 6.
                        for (int x = 0; x < mapSettings.MapSize.x; x += mapSettings.GridSize.x)
                        {
                            for (int z = 0; z < mapSettings.MapSize.y; z += mapSettings.GridSize.y)
                            {
                                var coords = new int2(x, z);
                                int mapTerrainIndex = GridUtils.GridToIndex(coords, mapSettings.MapSize);
                                
                                // The FoundationInstances is a single element having an array of foundation instances,
                                // each representing a grid cell in the map.
                                int foundationInstanceIndex = GridUtils.GridToFoundationInstanceIndex(coords, mapSettings.MapSize, mapSettings.GridSize);
                                
                                var data = mapTerrainData[mapTerrainIndex];
                                var instanceData = foundationInstanceArray[foundationInstanceIndex];

                                // A wanted type that is not None and differs from the recorded one
                                // rebuilds the square; only a wanted None removes an existing
                                // object.
                                if (ShouldCreateFoundation(data, instanceData))
                                {
                                    Encapsulate(ref changerRect, coords, mapSettings.GridSize);
                                    CreateFoundationInstance(ref instanceData, data, mapSettings, coords, updateFoundationDataComponent.Animate);
                                    // Stores the updated entry back into the array.
                                    foundationInstanceArray[foundationInstanceIndex] = instanceData;
                                }
                                else if (ShouldDestroyFoundation(data, instanceData, out var instance))
                                {
                                    Encapsulate(ref changerRect, coords, mapSettings.GridSize);
                                    // The object is destroyed only when the animator's Complete
                                    // fires, while the entry is cleared at once so later passes
                                    // see the square as empty.
                                    var animator = instance.AddComponent<FoundationDeconstructionAnimator>();
                                    animator.Complete += () => UnityEngine.Object.Destroy(instance);
                                    foundationInstanceArray[foundationInstanceIndex] = new FoundationInstanceData
                                    {
                                        Instance = null,
                                        FoundationType = FoundationType.None
                                    };
                                }
                            }
                        }

                        // Removing the flag makes this a single pass per request.
                        ecb.RemoveComponent<UpdateFoundationDataComponent>(entity);

                        if (changerRect != null)
                        {
                            // One event per update carries the union of all changed squares.
                            EventBus.Dispatch(FoundationEvents.FOUNDATION_MODIFIED, changerRect.Value);
                        }
                    })
                .WithoutBurst()
                .Run();

            ecb.Playback(EntityManager);
            ecb.Dispose();
        }

        /// <summary>
        /// Grows rect to cover the square at position with extent size. From null, square (0,0) of
        /// size (2,2) gives 0..2 on both axes; adding (4,2) then gives xMin 0, yMin 0, xMax 6, yMax
        /// 4.
        /// </summary>
        private void Encapsulate(ref Rect? rect, int2 position, int2 size)
        {
            if (rect == null)
            {
                rect = new Rect(position.ToVector2Int(), size.ToVector2Int());
            }
            else
            {
                rect = Rect.MinMaxRect(
                    math.min(rect.Value.xMin, position.x),
                    math.min(rect.Value.yMin, position.y),
                    math.max(rect.Value.xMax, position.x + size.x),
                    math.max(rect.Value.yMax, position.y + size.y)
                );
            }
        }

        private bool ShouldCreateFoundation(in MapTerrainData data, in FoundationInstanceData instanceData)
        {
            // Matching types mean the square is already correct, and a wanted None is left to
            // ShouldDestroyFoundation.
            return data.FoundationType != FoundationType.None && data.FoundationType != instanceData.FoundationType;
        }

        private bool ShouldDestroyFoundation(in MapTerrainData data, in FoundationInstanceData instanceData, out GameObject instance)
        {
            instance = null;
            // Removal needs a live weak-reference target; if there is none, this returns false and
            // the entry keeps its old type.
            return data.FoundationType == FoundationType.None && instanceData.Instance != null && instanceData.Instance.TryGetTarget(out instance);
        }

        private void CreateFoundationInstance(ref FoundationInstanceData instanceData, in MapTerrainData data, in MapSettingsComponent mapSettings, int2 grid, bool animate)
        {
            // Destroys the square's current object before spawning its replacement.
            if (instanceData.Instance != null && instanceData.Instance.TryGetTarget(out var instance))
            {
                UnityEngine.Object.Destroy(instance);
            }

            var foundationType = data.FoundationType;
            var terrainType = data.TerrainType;
            var key = GridUtils.GetFoundationKey(foundationType, terrainType);

            // A missing prefab logs and returns after the old object was destroyed, leaving the
            // entry's fields unchanged, so the square is retried on the next flagged update.
            if (!m_foundationPrefabs.ContainsKey(key))
            {
                Debug.LogError($"No prefab for foundation {foundationType} {terrainType}");
                return;
            }

            instance = UnityEngine.Object.Instantiate(m_foundationPrefabs[key], m_container.transform);
            instanceData.Instance = new WeakReference<GameObject>(instance);
            instanceData.FoundationType = foundationType;

            // Un-grid
            int2 actualPosition = grid + mapSettings.GridSize / 2;
            // Centres the object in its square using integer division: square (4,2) with GridSize
            // (2,2) gives (5,3), mapped to x and z, then shifted by TerrainOffset.
            var position = new float3(actualPosition.x, 0, actualPosition.y) + mapSettings.TerrainOffset;

            instance.transform.position = position;
            
            if (animate)
            {
                // Fading in happens only when the update request set Animate.
                instance.AddComponent<FoundationFadeAnimator>();
            }
        }
    }
}
