/*
 * Connects a building's GameObject to its ECS entity. Init must run before any entity-backed
 * property is read; it stores the entity manager and entity, announces the controller through
 * BUILDING_INSTANTIATED, and sets the indicator from the current active state. While enabled, the
 * controller listens for activation and deactivation events scoped to its own GameObject and
 * updates the optional indicator. RequestUpgrade adds a BuildingUpgradeComponent to the entity for
 * other code to act on.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Game.General.Scripts.New_Interactions;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Engine.GeneralECS.Transform;

namespace Oblelin.Game.Building
{
    [ChunkSerializable]
    public class BuildingController : MonoBehaviour, IEntityRefHandler, IInteractionContextProvider
    {
        [SerializeField] private BuildingActiveIndicatorController m_indicatorController;
        [SerializeField] private BuildingActiveStateSwitcher m_activeStateSwitcher;
        private EntityManager m_entityManager;
        private Entity m_entity;
        public Entity Entity => m_entity;
        public int EntityIndex => m_entity.Index;
        /// <summary>
        /// Config, Name and Level are read from the entity on every access. The component reads
        /// throw if the entity lacks that component, and BuildingConfig.InitializeEntity does not
        /// add LevelComponent.
        /// </summary>
        public BuildingConfig Config => m_entityManager.GetConfig<BuildingConfig>(m_entity);

        public string Name => m_entityManager.GetComponentData<EntityNameComponent>(m_entity).Name;
        public int Level => m_entityManager.GetComponentData<LevelComponent>(m_entity).Level;

        /// <summary>
        /// Active state is simply whether the entity carries BuildingActiveComponent.
        /// </summary>
        public bool IsBuildingActive => m_entityManager.HasComponent<BuildingActiveComponent>(m_entity);
        public bool HasActiveStateSwitcher => m_activeStateSwitcher != null;
        public BuildingActiveStateSwitcher ActiveStateSwitcher => m_activeStateSwitcher;

        public object InteractionContext => gameObject;

        public void Init(EntityManager entityManager, Entity entity)
        {
            m_entityManager = entityManager;
            m_entity = entity;
            // Dispatched after the fields are set, so listeners can already read Entity and Config
            // from the controller.
            EventBus.Dispatch(BuildingEvents.BUILDING_INSTANTIATED, this);
            m_indicatorController?.SetIndicatorState(IsBuildingActive);
        }
        
        private void OnEnable()
        {
            // Listeners are scoped to this GameObject, so only activation events sent with this
            // building as context reach it.
            EventBus.WithContext(this.gameObject).AddListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnBuildingActivated);
            EventBus.WithContext(this.gameObject).AddListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnBuildingDisabled);
        }

        private void OnDisable()
        {
            // Mirrors OnEnable so a disabled or destroyed building stops reacting.
            EventBus.WithContext(this.gameObject).RemoveListener(BuildingEvents.ON_BUILDING_ACTIVATED, OnBuildingActivated);
            EventBus.WithContext(this.gameObject).RemoveListener(BuildingEvents.ON_BUILDING_DEACTIVATED, OnBuildingDisabled);
        }

        private void OnBuildingActivated()
        {
            m_indicatorController?.SetIndicatorState(true);
        }

        private void OnBuildingDisabled()
        {
            m_indicatorController?.SetIndicatorState(false);
        }
        
        public void RequestUpgrade()
        {
            // Adds a default-valued upgrade marker to the entity.
            m_entityManager.AddComponentData(m_entity, new BuildingUpgradeComponent());
        }
    }
}
