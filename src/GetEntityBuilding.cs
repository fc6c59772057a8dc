/*
 * A behaviour-tree condition that picks a target building for m_entity and writes it into
 * m_targetEntity. On each tick it builds a fresh map from entity to weight, drawn from three
 * sources in order: the parents of activity providers on the global aura entity, the entity's home
 * and that home's activity providers, and a building assigned through
 * CompanionBuildingAssigningComponent. The shared WeightSelector then chooses one key. The task
 * fails when there is no default world, when no candidate has a BuildingWeight, or when selection
 * does not succeed.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Building.Definition;
using Oblelin.Game.UI;
using JacksonDunstan.NativeCollections;
using Sirenix.OdinInspector;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

using Entity = Unity.Entities.Entity;
using Unity.Transforms;

public class GetEntityBuilding : Conditional
{
    [SerializeField]
    private SharedEntity m_entity = default;
    [SerializeField]
    private SharedEntity m_targetEntity = default;
    private WeightSelector<Entity> m_buildingSelector;

    public override void OnAwake()
    {
        base.OnAwake();
        // Created once here and reused by every OnUpdate of this task.
        m_buildingSelector = new WeightSelector<Entity>();
    }

    public override TaskStatus OnUpdate()
    {
        if (World.DefaultGameObjectInjectionWorld == null)
        {
            return TaskStatus.Failure;
        }

        // Every insertion checks ContainsKey first, so an entity reached from more than one source
        // keeps the weight from the first source.
        Dictionary<Entity, int> weights = new Dictionary<Entity, int>();
        {
            Entity globalAuraEntity = GlobalAura.GetEntity();
            if (ECS.HasDynamicBuffer<ActivityComponent>(globalAuraEntity))
            {
                DynamicBuffer<ActivityComponent> activityComponents = ECS.GetDynamicBuffer<ActivityComponent>(globalAuraEntity);
                for (int i = 0; i < activityComponents.Length; i++)
                {
                    // The Parent of each activity provider is taken as the building, and only
                    // parents that carry BuildingWeight become candidates.
                    Entity buildingEntity = ECS.Get<Parent>(activityComponents[i].ActivityProvider).Value;
                    if (ECS.Has<BuildingWeight>(buildingEntity))
                    {
                        BuildingWeight buildingWeight = ECS.Get<BuildingWeight>(buildingEntity);
                        if (!weights.ContainsKey(buildingEntity))
                        {
                            weights.Add(buildingEntity, buildingWeight.Weight);
                        }
                    }
                }
            }
        }

        if (ECS.Has<LivingComponent>(m_entity.Value))
        {
            LivingComponent livingComponent = ECS.Get<LivingComponent>(m_entity.Value);
            if (ECS.Has<BuildingWeight>(livingComponent.LivingAt))
            {
                BuildingWeight buildingWeight = ECS.Get<BuildingWeight>(livingComponent.LivingAt);
                // The key is the LivingAtRoom entity while the weight is read from LivingAt, so
                // the room takes on its building's weight.
                if (!weights.ContainsKey(livingComponent.LivingAtRoom))
                {
                    weights.Add(livingComponent.LivingAtRoom, buildingWeight.Weight);
                }
            }

            if (ECS.EntityManager.HasComponent<ActivityComponent>(livingComponent.LivingAt))
            {
                DynamicBuffer<ActivityComponent> activityComponents = ECS.GetDynamicBuffer<ActivityComponent>(livingComponent.LivingAt);
                foreach (ActivityComponent activityComponent in activityComponents)
                {
                    Entity buildingEntity = ECS.Get<Parent>(activityComponent.ActivityProvider).Value;
                    if (ECS.Has<BuildingWeight>(buildingEntity))
                    {
                        BuildingWeight buildingWeight = ECS.Get<BuildingWeight>(buildingEntity);
                        if (!weights.ContainsKey(buildingEntity))
                        {
                            weights.Add(buildingEntity, buildingWeight.Weight);
                        }
                    }
                }
            }
        }

        if (ECS.Has<CompanionBuildingAssigningComponent>(m_entity.Value))
        {
            // As with the other sources, an assigned building without BuildingWeight is skipped.
            Entity targetBuildingEntity = ECS.Get<CompanionBuildingAssigningComponent>(m_entity.Value).Building;
            if (ECS.Has<BuildingWeight>(targetBuildingEntity))
            {
                BuildingWeight buildingWeight = ECS.Get<BuildingWeight>(targetBuildingEntity);
                if (!weights.ContainsKey(targetBuildingEntity))
                {
                    weights.Add(targetBuildingEntity, buildingWeight.Weight);
                }
            }
        }

        // The Count check keeps TrySelect from running on an empty map. On success the chosen
        // entity becomes the shared target.
        if (weights.Count > 0 && m_buildingSelector.TrySelect(weights, out Entity createdBuildingEntity))
        {
            m_targetEntity.Value = createdBuildingEntity;
			return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
