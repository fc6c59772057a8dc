/*
 * Describes a resource node type as a database asset and sets up its entities. Each new node gets
 * save and node components, an optional building-blocking component, and a starting grow stage
 * drawn at random from per-stage spawn chances. ApplyGrowStage turns one stage into a
 * GrowStageComponent and adds or removes the growing and harvestable components through a command
 * buffer. Before serialization the chances are rescaled to sum to 1, which GetRandomGrowingStage
 * relies on when it walks the list as a cumulative distribution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.Serialization;
using Oblelin.Game.Research.UnlockRequirement;
using Engine.GeneralECS.Runtime.Common;
using I2.Loc;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [CreateAssetMenu(fileName = "ResourceNodeConfig", menuName = "Oblelin/Config/ResourceNode")]
    public class ResourceNodeConfig : PrefabEntityConfig
    {
        [SerializeField] LocalizedString m_resourceName;
        [SerializeField] bool m_hasStumpStage;
        [SerializeField] int m_stumpStageDuration;
        [SerializeField] GameObject m_disappearingVfxPrefab;
        [SerializeField] float m_destroyVFXDuration = 5f;
        [SerializeField] bool m_blockBuildings;
        [SerializeField] bool m_isIterativeHarvesting;
        [SerializeField] UnlockRequirements m_unlockRequirements;
        
        public LocalizedString ResourceName => m_resourceName;
        public bool HasStumpStage => m_hasStumpStage;
        public int StumpStageDuration => m_stumpStageDuration;
        public GameObject DisappearingVfxPrefab => m_disappearingVfxPrefab;
        public float DestroyVfxDuration { get; set; }
        public bool IsIterativeHarvesting => m_isIterativeHarvesting;
        
        [SerializeField] List<ResourceGrowStage> m_growStages = new List<ResourceGrowStage>();

        public bool HasGrowStage(int stage)
        {
            // Bounds check for GetGrowStage, which indexes the list directly and throws for any
            // stage outside 0..Count-1.
            return stage < m_growStages.Count && stage >= 0;
        }

        public ResourceGrowStage GetGrowStage(int stage)
        {
            return m_growStages[stage];
        }
        
        private bool HasStages()
        {
            return m_growStages?.Count > 0;
        }

        public bool CanBeHarvested()
        {
            // Permission to harvest comes only from the unlock requirements, not from the current
            // stage's Harvestable flag.
            return m_unlockRequirements.AreAllRequirementsMet();
        }

        public ResourceNodeConfig()
        {
            m_entityComponentConfigs = new List<IEntityComponentConfig>();
        }

        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            EntityManager.AddComponent<SaveEntityComponent>(entity);
            EntityManager.AddComponent<ResourceNodeComponent>(entity);
            
            if (m_blockBuildings)
            {
                EntityManager.AddComponent<ResourceBlockBuildingsComponent>(entity);
            }
            
            // Nodes with no grow stages get no GrowStageComponent, and
            // ResourceNodeController.GrowStage reads that component.
            if (m_growStages.Count > 0)
            {
                int stage = GetRandomGrowingStage();

                // ApplyGrowStage needs a command buffer, so a temporary one is played back at once
                // against this EntityManager and then disposed. This applies the stage before
                // InitializeEntity returns.
                EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.Temp);
                ApplyGrowStage(ecb, entity, stage);

                ecb.Playback(EntityManager);
                ecb.Dispose();
            }
        }

        public int GetRandomGrowingStage()
        {
            // This fallback is used when the draw is not below any running remainder, for example
            // a draw of exactly 1 or chances that sum to less than 1.
            int result = m_growStages.Count - 1;
            
            // Cumulative pick. With chances 0.5, 0.3 and 0.2 and a draw of 0.6, stage 0 fails (0.6
            // ≥ 0.5, leaving 0.1), then stage 1 wins because 0.1 < 0.3.
            float random = UnityEngine.Random.Range(0f, 1f);
            for (int i = 0; i < m_growStages.Count; i++)
            {
                ResourceGrowStage growStage = m_growStages[i];

                if (random < growStage.InitialSpawnChance)
                {
                    result = i;
                    break;
                }

                random -= growStage.InitialSpawnChance;
            }

            return result;
        }

        public void ApplyGrowStage(EntityCommandBuffer ecb, Entity entity, int stage)
        {
            ResourceGrowStage growStage = m_growStages[stage];

            GrowStageComponent growStageComponent = new GrowStageComponent
            {
                Stage = stage
            };

            ecb.AddComponent<GrowStageComponent>(entity, growStageComponent);
            // A positive TimeToGrow starts a fresh timer at zero. Otherwise any existing timer is
            // removed, so the node stops growing at this stage.
            if (growStage.TimeToGrow > 0)
            {
                ecb.AddComponent(entity, new ResourceGrowingComponent
                {
                    ElapsedTime = 0,
                    TimeToGrow = growStage.TimeToGrow
                });
            }
            else
            {
                ecb.RemoveComponent<ResourceGrowingComponent>(entity);
            }

            // Harvestability follows the stage, so moving to a non-harvestable stage strips
            // HarvestableComponent.
            if (growStage.Harvestable)
            {
                ecb.AddComponent<HarvestableComponent>(entity);
            }
            else
            {
                ecb.RemoveComponent<HarvestableComponent>(entity);
            }
        }

        private void CopyStage()
        {
            // Appends a clone of the last stage. On an empty list the index is -1 and the list
            // indexer throws.
            ResourceGrowStage lastStage = m_growStages[m_growStages.Count - 1];
            m_growStages.Add(lastStage.Clone());
        }

        public override void InitializeZoneEntity(Entity entity)
        {
            base.InitializeZoneEntity(entity);
            // Nodes marked blocked, for example by ResourceNodeDeactivatingSystem, get neither a
            // spawn request nor a static transform when their zone is initialized.
            if (!EntityManager.HasComponent<ResourceNodeBlockedComponent>(entity))
            {
                EntityManager.AddComponent<SpawnComponent>(entity);
                EntityManager.AddComponent<StaticTransformComponent>(entity);
            }
        }

        protected override void OnBeforeSerialize()
        {
            base.OnBeforeSerialize();

            // Normalizes the chances to sum to 1, so 2, 1 and 1 become 0.5, 0.25 and 0.25. If
            // every chance is zero, the last stage is set to 1, and the random pick then always
            // lands on it.
            float totalPercentage = 0f;
            foreach (ResourceGrowStage stage in m_growStages)
            {
                totalPercentage += stage.InitialSpawnChance;
            }
            
            if(totalPercentage > 0)
            {
                foreach (ResourceGrowStage stage in m_growStages)
                {
                    stage.InitialSpawnChance /= totalPercentage;
                }
            }
            else if (m_growStages.Count > 0)
            {
                m_growStages.Last().InitialSpawnChance = 1;
            }
        }
    }
}
