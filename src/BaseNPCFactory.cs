/*
 * Places a base NPC entity in the world. Its requested position is snapped to the nearest
 * navigation mesh point within the sample distance. Then transform components are added, an
 * immediate hire event is sent if requested, and spawn marker components are added.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.Transform;
using Oblelin.Engine.Events;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AI;
using Entity = Unity.Entities.Entity;
using Random = UnityEngine.Random;

public static class BaseNPCFactory
{
    const int NAVMESH_SAMPLE_DISTANCE = 50;// how far out to sample 

    public static Entity CreateBaseNPC(BaseNPCSpawnData data, Entity entity)
    {
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        position = data.Position;
        rotation = Quaternion.Euler(data.Rotation);

        // If no mesh point lies within 50 units, the raw position from the spawn data is kept.
        if (NavMesh.SamplePosition(position, out NavMeshHit hit, NAVMESH_SAMPLE_DISTANCE, NavMesh.AllAreas))
        {
            position = hit.position;
        }

        ECS.Add<LocalToWorld>(entity);
        ECS.Add<Translation>(entity, new Translation { Value = position });
        ECS.Add<Rotation>(entity, new Rotation { Value = rotation });
        // The character's object is placed where its entity stands once it is spawned.
        ECS.Add<WarpControllerComponent>(entity);

        if (data.HireInstantly)
        {
            EventBus.Dispatch(VisitorEvents.HIRE, (entity, VisitorHireType.ActionConfigHire));
        }

        ECS.Add<NeedSpawnOnLoadComponent>(entity);
        ECS.Add<SpawnComponent>(entity);

        return entity;
    }

}
