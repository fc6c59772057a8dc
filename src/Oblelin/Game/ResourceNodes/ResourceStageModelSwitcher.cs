/*
 * Shows the model for a resource node's current grow stage or its stump. Models are made under a
 * container and cached per stage, and switching stages toggles which one is active instead of
 * instantiating again. Init binds the switcher to an entity, registers it as a component object,
 * and picks the stage or the stump from the entity's components. In play mode a harvestable stage
 * also gets an interactable instance, which is removed whenever the stage changes.
 */
using System;

using UnityEngine;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Interactions;

namespace Oblelin.Game.ResourceNodes {
    [ExecuteInEditMode]
    public class ResourceStageModelSwitcher : MonoBehaviour, IEntityRefHandler {
        [SerializeField]
        GameObject[] m_stagePrefabs = Array.Empty<GameObject>();
        [SerializeField]
        GameObject m_stumpPrefab;
        [SerializeField]
        InteractableObject m_interactablePrefab;
        [SerializeField]
        Transform m_container;
        [SerializeField]
        ResourceNodeController m_resourceNodeController;

        GameObject m_instance;

        /// <summary>
        /// -1 means no grow stage is shown. The stump also sets it, so any later SetStage call
        /// rebuilds the model.
        /// </summary>
        int m_stage = -1;

        InteractableObject m_interactableInstance;
        Entity m_entity;

        /// <summary>
        /// Holds one slot per stage prefab plus a last slot for the stump, indexed by stage number.
        /// </summary>
        GameObject[] m_cachedInstances;

        public void SetStage(int stage) {
            // Repeat calls for the current stage return early and keep the existing interactable.
            if (stage == m_stage) return;

            if (stage >= m_stagePrefabs.Length || stage < 0) {
                UnityEngine.Debug.LogError("Invalid stage for object:" + this.name);
            }

            m_stage = stage;
            var prefab = m_stagePrefabs[stage];

            UpdateInstance(prefab, stage);

            // The old interactable is always removed. A new one is made only in play mode, when
            // the node's config marks this grow stage harvestable.
            DestroyInteractableInstance();
            if (Application.isPlaying && ECS.GetConfig<ResourceNodeConfig>(m_resourceNodeController.Entity).GetGrowStage(m_stage).Harvestable) {
                CreateInteractableInstance();
            }
        }

        public void SetStumpStage() {
            m_stage = -1;
            // The stump uses the extra cache slot past the last stage: with three stage prefabs,
            // stages use slots 0–2 and the stump uses slot 3.
            UpdateInstance(m_stumpPrefab, m_stagePrefabs.Length);
            DestroyInteractableInstance();
        }

        void UpdateInstance(GameObject prefab, int stage) {
            // The cache is reallocated whenever its size no longer matches the prefab count plus
            // the stump slot.
            if (m_cachedInstances == null || m_cachedInstances.Length != m_stagePrefabs.Length + 1) {
                m_cachedInstances = new GameObject[m_stagePrefabs.Length + 1];
            }

            if (m_instance != null) {
                // Only one model stays active, and the previous one is hidden rather than
                // destroyed, so returning to a stage reuses it.
                m_instance.SetActive(false);
            }

            if (prefab != null) {
                if (m_cachedInstances[stage] != null) {
                    m_instance = m_cachedInstances[stage];
                    m_instance.SetActive(true);
                }
                else {
                    m_instance = Instantiate(prefab, m_container);
                    m_cachedInstances[stage] = m_instance;
                    // DontSave keeps the spawned models out of saved scenes, since this component
                    // also runs in edit mode.
                    m_instance.hideFlags = HideFlags.DontSave;
                }

                var controller = m_instance.GetComponent<ResourceNodeVariationController>();
                if (controller != null) {
                    controller.Create();
                }
            }
        }

        void CreateInteractableInstance() {
            m_interactableInstance = Instantiate(m_interactablePrefab, m_container);
            m_interactableInstance.ContainerObject = m_container.gameObject;
        }

        void DestroyInteractableInstance() {
            if (m_interactableInstance != null) {
                // Play mode uses Destroy, and edit mode needs DestroyImmediate.
                if (Application.isPlaying)
                    Destroy(m_interactableInstance.gameObject);
                else
                    DestroyImmediate(m_interactableInstance.gameObject);
            }
        }

        public void Init(EntityManager entityManager, Entity entity) {
            m_entity = entity;
            // Registering the switcher as a component object lets ECS code reach it from the
            // entity.
            entityManager.AddComponentObject(entity, this);
            if (entityManager.HasComponent<GrowStageComponent>(entity)) {
                var growStage = entityManager.GetComponentData<GrowStageComponent>(entity);
                SetStage(growStage.Stage);
            }
            else if (entityManager.HasComponent<StumpStageComponent>(entity)) {
                SetStumpStage();
            }
        }

        void OnDestroy() {
            // The component removal is tried only while a default world still exists.
            if (World.DefaultGameObjectInjectionWorld != null) {
                ECS.EntityManager.RemoveComponent<ResourceStageModelSwitcher>(m_entity);
            }
        }
    }
}
