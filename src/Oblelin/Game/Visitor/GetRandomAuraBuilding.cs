/*
 * Behavior tree conditional that picks a random activity from the global aura plus the given
 * building and outputs the parent entity of that activity's provider. Entries from both buffers go
 * into one pooled list, so each entry has an equal chance. With 2 global entries and 3 building
 * entries, Random.Range(0, 5) gives each a one-in-five pick. It fails and leaves m_result
 * unchanged when both sources are empty.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Rendering;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;

namespace Oblelin.Game.Visitor
{
    [TaskCategory("Visitor")]
    public class GetRandomAuraBuilding : Conditional
    {
        [SerializeField]
        private SharedEntity m_building;
        
        [SerializeField]
        private SharedEntity m_result;

        public override TaskStatus OnUpdate()
        {
            var buildings = ListPool<ActivityComponent>.Get();
            var globalAura = GlobalAura.GetEntity();
            if (ECS.HasDynamicBuffer<ActivityComponent>(globalAura))
            {
                var globalActivities = ECS.GetDynamicBuffer<ActivityComponent>(globalAura);
                for (var i = 0; i < globalActivities.Length; i++)
                {
                    buildings.Add(globalActivities[i]);
                }
            }

            // The building is optional: a missing entity, or one without an activity buffer, just
            // contributes nothing.
            if (ECS.Exists((Entity)m_building.Value))
            {
                if (ECS.EntityManager.HasComponent<ActivityComponent>((Entity)m_building.Value))
                {
                    var buildingAuras = ECS.GetDynamicBuffer<ActivityComponent>((Entity)m_building.Value);
                    for (var i = 0; i < buildingAuras.Length; i++)
                    {
                        buildings.Add(buildingAuras[i]);
                    }
                }
            }

            var hasResult = buildings.Count > 0;
            if (hasResult)
            {
                var activity = buildings[Random.Range(0, buildings.Count)];
                m_result.Value = (EntityRef)ECS.Get<Parent>(activity.ActivityProvider).Value;   
            }
            // The pooled list is returned on both paths, after the chosen value has been copied
            // out.
            ListPool<ActivityComponent>.Release(buildings);
            
            return !hasResult ? TaskStatus.Failure : TaskStatus.Success;
        }
    }
}
