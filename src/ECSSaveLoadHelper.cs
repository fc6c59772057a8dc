/*
 * Builds a save from every entity that carries SaveEntityComponent, and restores such a save into
 * the live world. CollectData first goes through four night-record buffer types and clears any
 * Entity field that names an entity which no longer exists. It then hands the saved entities to
 * ECS.CollectData. Load works in a fixed order. It destroys the current saved entities,
 * deserializes the bytes, and registers zones before the resource nodes that belong to them. It
 * then re-registers sparkles and gives every visitor and employee a VisitorBuyFoodComponent.
 */
using System.Reflection;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.Serialization.Codecs;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.Cantina;
using Oblelin.Game.PrefabEntitySpawner;
using Oblelin.Game.ResourceNodes;
using Oblelin.Game.Visitor;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;

public static class ECSSaveLoadHelper
{
    /// <summary>
    /// The buffers must be cleaned before the query runs, so the serialized data never holds a
    /// reference to a destroyed entity. The entity array is a TempJob allocation that the using
    /// statement frees once ECS.CollectData returns.
    /// </summary>
    public static void CollectData(out SerializedWorld serializedWorld, out EntityMap entityMap)
    {
        ForgetGoneEntities<EndOfDayVisitorHousingData>();
        ForgetGoneEntities<EndOfDayPurchaseResult>();
        ForgetGoneEntities<PurchaseResult>();
        ForgetGoneEntities<EndOfDayCantinaPurchaseData>();
        EntityQuery query = ECS.EntityManager.CreateEntityQuery(ComponentType.ReadOnly<SaveEntityComponent>());
        using var saveEntities = query.ToEntityArray(Allocator.TempJob);
        ECS.CollectData(saveEntities, out entityMap, out serializedWorld, Allocator.TempJob);
    }

    /// <summary>
    /// The night's records of rent, sales and meals name that night's visitors and buildings until
    /// the next night rebuilds them, and a ship's visitors leave on the night of their last rent.
    /// The names of entities gone since are cleared, as the base camp map's codec leaves its gone
    /// entities out; the save would log each as destroyed.
    /// </summary>
    private static void ForgetGoneEntities<T>() where T : struct, IBufferElementData
    {
        using EntityQuery query = ECS.CreateReadOnlyQuery<T>();
        using NativeArray<Entity> owners = query.ToEntityArray(Allocator.Temp);
        // Each entity that owns a buffer of T is visited, and so is every record in that buffer.
        foreach (Entity owner in owners)
        {
            DynamicBuffer<T> records = ECS.GetDynamicBuffer<T>(owner);
            for (int i = 0; i < records.Length; i++)
            {
                // The record is boxed so that FieldInfo.SetValue changes the boxed copy itself;
                // setting a field on an unboxed struct would only change a temporary copy.
                object record = records[i];
                // GetFields() with no arguments returns public fields only, so Entity fields that
                // are not public are never checked or cleared.
                foreach (FieldInfo field in typeof(T).GetFields())
                {
                    if (field.GetValue(record) is Entity entity && !ECS.Exists(entity))
                    {
                        field.SetValue(record, Entity.Null);
                    }
                }
                // The changed box is unboxed and written back. Without this step the buffer would
                // keep the stale entity.
                records[i] = (T)record;
            }
        }
    }

    /// <summary>
    /// The bytes come from ECS.Serialize, using the data that CollectData produced.
    /// </summary>
    public static byte[] Serialize(SerializedWorld serializedWorld, EntityMap entityMap)
    {
        return ECS.Serialize(serializedWorld, entityMap, Allocator.Persistent);
    }

    public static void Load(byte[] binaryData)
    {
        EntityManager entityManager = ECS.EntityManager;
        // Every saved entity currently in the world is destroyed before loading. Without this, the
        // loaded entities would sit alongside the old ones and be duplicated.
        entityManager.DestroyEntity(ECS.CreateReadOnlyQuery<SaveEntityComponent>());
        
        ECS.Load(ECS.EntityManager, binaryData);

        // Zones are found only after ECS.Load, so the query sees the entities that were just
        // deserialized.
        NativeArray<Entity> zoneEntities = ECS.GetEntityQuery(new EntityQueryDesc() { All = new ComponentType[] { ComponentType.ReadOnly<ZoneComponent>(), ComponentType.ReadOnly<ZoneEntityComponent>() } }).ToEntityArray(Allocator.TempJob);
        NativeArray<Entity> resourceNodeEntities = ECS.GetEntityQuery(new EntityQueryDesc() { All = new ComponentType[] { ComponentType.ReadOnly<ResourceNodeComponent>() } }).ToEntityArray(Allocator.TempJob);

        ECS.GetExistingSystem<ZoneLoadSystem>().RegisterZones(zoneEntities);
        // ResourceSystem registers its zones before any node is added, because each AddResource
        // names a zone taken from the node's shared ZoneComponent.
        ECS.GetExistingSystem<ResourceSystem>().RegisterZones();
        foreach (var resourceNodeEntity in resourceNodeEntities)
        {
            // Each node is added under its zone and at its world position from LocalToWorld.
            ECS.GetExistingSystem<ResourceSystem>().AddResource(ECS.GetShared<ZoneComponent>(resourceNodeEntity).Zone, resourceNodeEntity, ECS.Get<Unity.Transforms.LocalToWorld>(resourceNodeEntity).Position);
        }
        resourceNodeEntities.Dispose();
        zoneEntities.Dispose();

        // Sparkles and food buying are set up last, once the loaded entities and zones exist.
        LoadSparkles();
        
        AddVisitorBuyFood();
    }

    private static void AddVisitorBuyFood()
    {
        EntityManager entityManager = ECS.EntityManager;
        
        // An entity matches if it has either tag, not only if it has both.
        EntityQuery comps = entityManager.CreateEntityQuery(
            new EntityQueryDesc { Any = new ComponentType[] 
                { 
                    ComponentType.ReadOnly<VisitorTagComponent>(), 
                    ComponentType.ReadOnly<EmployeeTagComponent>() 
                }
        });

        NativeArray<Entity> visitors = comps.ToEntityArray(Allocator.TempJob);
        
        for (int i = 0; i < visitors.Length; ++i)
        {
            Entity Visitor = visitors[i];
            // The Has check means an entity that already has the component is left as it is, so
            // running this twice adds nothing new.
            if (!ECS.Has<VisitorBuyFoodComponent>(Visitor))
            {
                ECS.Add<VisitorBuyFoodComponent>(Visitor);
            }
        }
        
        visitors.Dispose();
    }

    private static void LoadSparkles()
    {
        SparklesSystem sparklesSystem = ECS.GetExistingSystem<SparklesSystem>();
        // The sparkle system's zones are registered before any sparkle is added under a zone.
        sparklesSystem.RegisterZones();

        //SparkleComponents don't have the InitSparkleComponent so we can use that to query them
        using NativeArray<Entity> sparkleEntities = ECS.GetEntityQuery(new EntityQueryDesc() { All = new ComponentType[] { ComponentType.ReadOnly<SparkleComponent>() }, None = new ComponentType[] { ComponentType.ReadOnly<InitSparkleComponent>() } }).ToEntityArray(Allocator.TempJob);
        foreach (var sparkleEntity in sparkleEntities)
        {
            sparklesSystem.AddSparkle(ECS.GetShared<ZoneComponent>(sparkleEntity).Zone, sparkleEntity, ECS.Get<Unity.Transforms.LocalToWorld>(sparkleEntity).Position);
        }
    }
}
