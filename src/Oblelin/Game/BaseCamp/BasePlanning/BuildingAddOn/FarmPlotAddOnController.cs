/*
 * Shows growing crops on a farm-plot add-on that follow the production running on its entity. Init
 * stores the entity and EntityManager and subscribes to that entity's production start, progress,
 * complete and cancel events. If a running production is already among the entity's child group,
 * Init also spawns crops at once. Start spawns one crop prefab per spawn point, progress rescales
 * them, and completion or cancellation destroys them; the spawned list is the state these handlers
 * share. Init must run before any handler can fire, because the subscriptions are scoped to the
 * stored entity.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building.Farmhouse;
using Oblelin.Game.Production;
using JacksonDunstan.NativeCollections;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;


namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    public class FarmPlotAddOnController : MonoBehaviour, IEntityRefHandler
    {
        /// <summary>
        /// Each spawn point receives one crop instance, parented to it.
        /// </summary>
        [SerializeField] private Transform[] m_spawnPoints;

        /// <summary>
        /// Upper bound, in degrees, of the random yaw given to each crop.
        /// </summary>
        private const float MAX_RAND_ANGLE = 360f;

        private Entity m_entity;
        private EntityManager m_entityManager;
        
        /// <summary>
        /// Crops currently alive; UpdateCrops and ClearCrops act only on these.
        /// </summary>
        private List<GameObject> m_spawnedObjects = new List<GameObject>();
        
        public void Init(EntityManager entityManager, Entity entity)
        {
            m_entity = entity;
            m_entityManager = entityManager;
            
            // Subscribing comes first so later events are heard; the check below handles a
            // production that was already running before Init.
            SubscribeToEvents();

            var production = GetRunningProduction();
            // GetRunningProduction returns Entity.Null when no child is running, and then no crops
            // are spawned.
            if (!ECS.Exists(production))
            {
                return;
            }
            SpawnCrops(production);
        }

        private void OnDisable()
        {
            UnsubscribeFromEvents();
        }

        private void SubscribeToEvents()
        {
            EventBus.WithContext(m_entity).AddListener<ProductionEvents.StartEvent>(ProductionEvents.ON_STARTED, OnProductionStarted);
            EventBus.WithContext(m_entity).AddListener<ProductionEvents.ProgressChangedEvent>(ProductionEvents.ON_PROGRESS_CHANGED, OnProductionProgressChanged);
            EventBus.WithContext(m_entity).AddListener<ProductionEvents.CompleteEvent>(ProductionEvents.ON_COMPLETE, OnProductionComplete);
            EventBus.WithContext(m_entity).AddListener<ProductionEvents.CanceledEvent>(ProductionEvents.ON_CANCELED, OnProductionCanceled);
        }

        private void UnsubscribeFromEvents()
        {
            EventBus.WithContext(m_entity).RemoveListener<ProductionEvents.StartEvent>(ProductionEvents.ON_STARTED, OnProductionStarted);
            EventBus.WithContext(m_entity).RemoveListener<ProductionEvents.ProgressChangedEvent>(ProductionEvents.ON_PROGRESS_CHANGED, OnProductionProgressChanged);
            EventBus.WithContext(m_entity).RemoveListener<ProductionEvents.CompleteEvent>(ProductionEvents.ON_COMPLETE, OnProductionComplete);
            EventBus.WithContext(m_entity).RemoveListener<ProductionEvents.CanceledEvent>(ProductionEvents.ON_CANCELED, OnProductionCanceled);
        }

        private void OnProductionStarted(ProductionEvents.StartEvent evt)
        {
            SpawnCrops(evt.Production);
        }
        private void OnProductionProgressChanged(ProductionEvents.ProgressChangedEvent evt)
        {
            UpdateCrops(evt.Production);
        }
        private void OnProductionComplete(ProductionEvents.CompleteEvent evt)
        {
            ClearCrops();
        }
        private void OnProductionCanceled(ProductionEvents.CanceledEvent evt)
        {
            ClearCrops();
        }
        
        /// <summary>
        /// Crop scale is the config's start scale plus normalized progress; e.g. a start scale of
        /// 0.2 at 30 of 100 progress gives 0.5 on every axis.
        /// </summary>
        private void SpawnCrops(Entity production)
        {
            var config = production.GetConfig<FarmingConfig>();
            var crop = config.CropsPrefab;
            var normProgress = GetNormProgress(production);
            var cropsScale = Vector3.one * (config.CropsStartScale + normProgress);

            foreach (var spawnPoint in m_spawnPoints)
            {
                var spawned = Instantiate(crop, spawnPoint);
                // Only yaw is randomized, between 0 and 360 degrees; pitch and roll stay zero.
                spawned.transform.eulerAngles = new Vector3(0, Random.Range(0, MAX_RAND_ANGLE), 0);
                spawned.transform.localScale = cropsScale;
                m_spawnedObjects.Add(spawned);
            }
        }
        
        /// <summary>
        /// Recomputes the same scale as SpawnCrops from the event's production and applies it to
        /// every spawned crop, so crops grow as progress rises.
        /// </summary>
        private void UpdateCrops(Entity production)
        {
            var config = production.GetConfig<FarmingConfig>();
            var normProgress = GetNormProgress(production);
            var cropsScale = Vector3.one * (config.CropsStartScale + normProgress);

            foreach (var spawned in m_spawnedObjects)
            {
                spawned.transform.localScale = cropsScale;
            }
        }
        
        /// <summary>
        /// Destroys every spawned crop and empties the list, so a later start spawns a fresh set.
        /// </summary>
        private void ClearCrops()
        {
            foreach (var spawned in m_spawnedObjects)
            {
                Destroy(spawned);
            }
            m_spawnedObjects.Clear();
        }
        
        /// <summary>
        /// Scans the entity's ChildEntityGroup buffer and returns the first child carrying
        /// ProductionRunningComponent, or Entity.Null if none does.
        /// </summary>
        private Entity GetRunningProduction()
        {
            var buffer = m_entityManager.GetBuffer<ChildEntityGroup>(m_entity);
            var production = Entity.Null;
            for (int i = 0; i < buffer.Length; i++)
            {
                var entity = (Entity)buffer[i];
                if (!m_entityManager.HasComponent<ProductionRunningComponent>(entity))
                {
                    continue;
                }
                production = entity;
                break;
            }

            return production;
        }

        /// <summary>
        /// Divides the production's current progress by the config's required production; e.g. 25
        /// of 50 gives 0.5. Both values are cast to float first; a required production of zero
        /// yields infinity or NaN.
        /// </summary>
        private float GetNormProgress(Entity production)
        {
            var requiredProduction = production.GetConfig<FarmingConfig>().RequiredProduction;
            return (float)m_entityManager.GetComponentData<ProductionProgressComponent>(production).Current / (float)requiredProduction;
        }
    }
}
