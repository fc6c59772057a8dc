/*
 * Keeps one ECS entity for each aura-building pairing announced on the event bus, so that an arrow
 * visual can be attached to it. Start events create an entity carrying AuraToBuildingComponent and
 * record it in a dictionary keyed by the event args. End events look up the same args to destroy
 * that entity. Two further methods instantiate an arrow prefab between the aura's and the
 * building's Unity objects, and destroy it again.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Transforms;

namespace Oblelin.Game.BaseCamp
{
    
    public partial class AuraToBuildingInstanceSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Listeners are added here and removed in OnDestroy with the same handlers, so the bus
        /// keeps no reference to a destroyed system.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            EventBus.AddListener<PreviewAuraEvents.PreviewAuraEventArgs>(PreviewAuraEvents.BUILDING_IN_AURA_START, OnBuildingInAuraStart);
            EventBus.AddListener<PreviewAuraEvents.PreviewAuraEventArgs>(PreviewAuraEvents.BUILDING_IN_AURA_END, OnBuildingInAuraEnd);
        }

        protected override void OnDestroy()
        {
            EventBus.RemoveListener<PreviewAuraEvents.PreviewAuraEventArgs>(PreviewAuraEvents.BUILDING_IN_AURA_START, OnBuildingInAuraStart);
            EventBus.RemoveListener<PreviewAuraEvents.PreviewAuraEventArgs>(PreviewAuraEvents.BUILDING_IN_AURA_END, OnBuildingInAuraEnd);
            base.OnDestroy();
        }

        /// <summary>
        /// Maps each pairing's event args to its entity. Lookups rely on the equality of
        /// PreviewAuraEventArgs, so an end event must carry args equal to those of the matching
        /// start event.
        /// </summary>
        Dictionary<PreviewAuraEvents.PreviewAuraEventArgs, Entity> m_previewAuras = new();

        void OnBuildingInAuraStart(PreviewAuraEvents.PreviewAuraEventArgs args)
        {
            // Pairings without an arrow get no entity, and their end event then finds nothing and
            // does nothing.
            if (!args.ShowArrow) { return; }
            // A repeated start with equal args reuses the existing entity instead of creating a
            // second one.
            if (!m_previewAuras.TryGetValue(args, out var entity))
            {
                entity = EntityManager.CreateEntity();
                EntityManager.AddComponentData(entity, new AuraToBuildingComponent()
                {
                    AuraEntity = args.AuraEntity,
                    BuildingEntity = args.BuildingEntity,
                    HighlightType = args.HighlightType
                });
                m_previewAuras.Add(args, entity);
            }
        }

        void OnBuildingInAuraEnd(PreviewAuraEvents.PreviewAuraEventArgs args)
        {
            if (m_previewAuras.TryGetValue(args, out var entity))
            {
                EntityManager.DestroyEntity(entity);
                // Removing the key lets a later start with the same args create a fresh entity.
                m_previewAuras.Remove(args);
            }
        }

        void OnCreateCycleTimeUi(Entity entity, in AuraToBuildingComponent auraToBuildingComponent)
        {
            // The Unity instance is read from the parent of the event's aura entity, not from the
            // aura entity itself.
            var auraEntity = EntityManager.GetComponentData<Parent>(auraToBuildingComponent.AuraEntity).Value;
            // If either side has no Unity instance, it returns without adding
            // AuraArrowInstanceComponent, and no arrow exists for this entity.
            if (!EntityManager.HasComponent<UnityInstanceComponent>(auraEntity)) { return; }
            var auraInstance = EntityManager.GetComponentObject<UnityInstanceComponent>(auraEntity).Instance;
            if (auraInstance == null) { return; }
            
            if (!EntityManager.HasComponent<UnityInstanceComponent>(auraToBuildingComponent.BuildingEntity)) { return; }
            var buildingInstance = EntityManager.GetComponentObject<UnityInstanceComponent>(auraToBuildingComponent.BuildingEntity).Instance;
            if (buildingInstance == null) { return; }
            var highlightType = auraToBuildingComponent.HighlightType;
            
            // The new arrow gets both transforms and the highlight type, and its reference is
            // stored on the pairing entity so it can be destroyed later.
            var instance = UnityEngine.Object.Instantiate(BasePlanningConfig.Instance.AuraArrowPrefab);
            instance.Setup(auraInstance.transform, buildingInstance.transform, highlightType);
            EntityManager.AddComponentData(entity, new AuraArrowInstanceComponent()
            {
                Instance = instance
            });
        }

        void OnDestroyCycleTimeUi(Entity entity, in AuraArrowInstanceComponent showAuraBonus)
        {
            // Destroys the arrow's GameObject, clears the reference and removes the component,
            // which leaves the pairing entity without an arrow.
            UnityEngine.Object.Destroy(showAuraBonus.Instance.gameObject);
            showAuraBonus.Instance = null;
            EntityManager.RemoveComponent<AuraArrowInstanceComponent>(entity);
        }
    }
}
