// Stand-in for the Unity.Transforms systems: keeps Child buffers in step with Parent and computes LocalToWorld down the hierarchy.
using System.Collections.Generic;
using System.Linq;
using Unity.Entities;
using Unity.Mathematics;

namespace Unity.Transforms
{
    [UpdateInGroup(typeof(TransformSystemGroup))]
    internal sealed class TransformSystem : SystemBase
    {
        EntityQuery m_Parented;
        EntityQuery m_Parents;
        EntityQuery m_Transformed;
        readonly Dictionary<Entity, LocalToWorld> m_World = new Dictionary<Entity, LocalToWorld>();

        protected override void OnCreate()
        {
            m_Parented = GetEntityQuery(ComponentType.ReadOnly<Parent>());
            m_Parents = GetEntityQuery(ComponentType.ReadOnly<Child>());
            m_Transformed = GetEntityQuery(ComponentType.ReadWrite<LocalToWorld>());
        }

        bool Alive(Entity entity)
        {
            var store = EntityManager.m_Store;
            return store.Exists(entity) && !store.ChunkOf(entity, out _).Archetype.IsCleanup;
        }

        protected override void OnUpdate()
        {
            var manager = EntityManager;
            var children = new Dictionary<Entity, List<Entity>>();
            foreach (var entity in m_Parented.Entities(false))
            {
                var parent = manager.GetComponentData<Parent>(entity).Value;
                if (!Alive(parent))
                {
                    manager.RemoveComponent<Parent>(entity);
                    manager.RemoveComponent<LocalToParent>(entity);
                    continue;
                }
                if (!children.TryGetValue(parent, out var list))
                {
                    children.Add(parent, list = new List<Entity>());
                }
                list.Add(entity);
            }
            foreach (var entity in m_Parents.Entities(false).Where(e => !children.ContainsKey(e)))
            {
                manager.RemoveComponent<Child>(entity);
            }
            foreach (var pair in children)
            {
                if (!manager.HasComponent<Child>(pair.Key))
                {
                    manager.AddComponent<Child>(pair.Key);
                }
                var current = manager.GetBuffer<Child>(pair.Key, true);
                if (!current.Select(c => c.Value).SequenceEqual(pair.Value))
                {
                    var buffer = manager.GetBuffer<Child>(pair.Key);
                    buffer.Clear();
                    pair.Value.ForEach(c => buffer.Add(new Child { Value = c }));
                }
            }
            m_World.Clear();
            foreach (var entity in m_Transformed.Entities(false))
            {
                Compute(entity, 0);
            }
        }

        LocalToWorld Compute(Entity entity, int depth)
        {
            if (m_World.TryGetValue(entity, out var world))
            {
                return world;
            }
            var manager = EntityManager;
            world = manager.GetComponentData<LocalToWorld>(entity);
            var hasParent = manager.HasComponent<Parent>(entity);
            if (!hasParent && !manager.HasComponent<Translation>(entity) && !manager.HasComponent<Rotation>(entity)
                && !manager.HasComponent<Scale>(entity) && !manager.HasComponent<NonUniformScale>(entity))
            {
                m_World[entity] = world;
                return world;
            }
            var position = manager.HasComponent<Translation>(entity) ? manager.GetComponentData<Translation>(entity).Value : default;
            var rotation = manager.HasComponent<Rotation>(entity) ? manager.GetComponentData<Rotation>(entity).Value : new quaternion { value = new float4 { w = 1 } };
            var scale = manager.HasComponent<NonUniformScale>(entity) ? manager.GetComponentData<NonUniformScale>(entity).Value : Uniform(manager.HasComponent<Scale>(entity) ? manager.GetComponentData<Scale>(entity).Value : 1);
            var local = new LocalToWorld { m_Position = position, m_Rotation = rotation, m_Scale = scale };
            var parent = hasParent ? manager.GetComponentData<Parent>(entity).Value : Entity.Null;
            if (hasParent && depth < 64 && manager.HasComponent<LocalToWorld>(parent))
            {
                var up = Compute(parent, depth + 1);
                local = new LocalToWorld
                {
                    m_Position = Add(up.m_Position, Rotate(up.m_Rotation, Mul(up.m_Scale, position))),
                    m_Rotation = Mul(up.m_Rotation, rotation),
                    m_Scale = Mul(up.m_Scale, scale)
                };
            }
            if (!local.Equals(world))
            {
                manager.SetComponentData(entity, local);
            }
            m_World[entity] = local;
            return local;
        }

        static float3 Uniform(float value)
        {
            return new float3 { x = value, y = value, z = value };
        }

        static float3 Add(float3 a, float3 b)
        {
            return new float3 { x = a.x + b.x, y = a.y + b.y, z = a.z + b.z };
        }

        static float3 Mul(float3 a, float3 b)
        {
            return new float3 { x = a.x * b.x, y = a.y * b.y, z = a.z * b.z };
        }

        static quaternion Mul(quaternion a, quaternion b)
        {
            var p = a.value;
            var q = b.value;
            return new quaternion
            {
                value = new float4
                {
                    x = p.w * q.x + p.x * q.w + p.y * q.z - p.z * q.y,
                    y = p.w * q.y - p.x * q.z + p.y * q.w + p.z * q.x,
                    z = p.w * q.z + p.x * q.y - p.y * q.x + p.z * q.w,
                    w = p.w * q.w - p.x * q.x - p.y * q.y - p.z * q.z
                }
            };
        }

        static float3 Rotate(quaternion q, float3 v)
        {
            var r = Mul(Mul(q, new quaternion { value = new float4 { x = v.x, y = v.y, z = v.z } }), new quaternion { value = new float4 { x = -q.value.x, y = -q.value.y, z = -q.value.z, w = q.value.w } });
            return new float3 { x = r.value.x, y = r.value.y, z = r.value.z };
        }
    }
}
