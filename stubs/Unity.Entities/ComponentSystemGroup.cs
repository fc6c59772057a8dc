// Stand-in for Unity.Entities.ComponentSystemGroup: updates its child systems in the order their attributes ask for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Unity.Entities
{
    public abstract class ComponentSystemGroup : SystemBase
    {
        readonly List<ComponentSystemBase> m_Systems = new List<ComponentSystemBase>();
        bool m_Dirty;

        public IReadOnlyList<ComponentSystemBase> Systems => m_Systems;

        public void AddSystemToUpdateList(ComponentSystemBase system)
        {
            if (system != null && !m_Systems.Contains(system))
            {
                m_Systems.Add(system);
                m_Dirty = true;
            }
        }

        public void RemoveSystemFromUpdateList(ComponentSystemBase system)
        {
            m_Dirty |= m_Systems.Remove(system);
        }

        public void SortSystems()
        {
            var sorted = m_Systems.GroupBy(Order).OrderBy(g => g.Key).SelectMany(Sort).ToList();
            m_Systems.Clear();
            m_Systems.AddRange(sorted);
            m_Dirty = false;
        }

        int Order(ComponentSystemBase system)
        {
            var attribute = system.GetType().GetCustomAttributes<UpdateInGroupAttribute>(true).FirstOrDefault(a => a.GroupType == GetType());
            var edge = system is EntityCommandBufferSystem ? 2 : 1;
            return attribute == null ? 0 : attribute.OrderFirst ? -edge : attribute.OrderLast ? edge : 0;
        }

        static List<ComponentSystemBase> Sort(IEnumerable<ComponentSystemBase> systems)
        {
            var pending = systems.OrderBy(s => s.GetType().FullName, StringComparer.Ordinal).ToList();
            var before = pending.ToDictionary(s => s, s => new HashSet<ComponentSystemBase>());
            foreach (var system in pending)
            {
                var type = system.GetType();
                foreach (var attribute in type.GetCustomAttributes<UpdateAfterAttribute>(true))
                {
                    before[system].UnionWith(pending.Where(s => s.GetType() == attribute.SystemType));
                }
                foreach (var attribute in type.GetCustomAttributes<UpdateBeforeAttribute>(true))
                {
                    foreach (var other in pending.Where(s => s.GetType() == attribute.SystemType))
                    {
                        before[other].Add(system);
                    }
                }
            }
            var sorted = new List<ComponentSystemBase>();
            while (pending.Count > 0)
            {
                var next = pending.FirstOrDefault(s => before[s].All(sorted.Contains));
                if (next == null)
                {
                    throw new InvalidOperationException("Cycle in the [UpdateBefore]/[UpdateAfter] ordering of " + string.Join(", ", pending.Select(s => s.GetType().Name)));
                }
                sorted.Add(next);
                pending.Remove(next);
            }
            return sorted;
        }

        protected override void OnUpdate()
        {
            if (m_Dirty)
            {
                SortSystems();
            }
            foreach (var system in m_Systems.ToArray())
            {
                if (World == null || !World.IsCreated)
                {
                    return;
                }
                try
                {
                    system.Update();
                }
                catch (Exception exception)
                {
                    World.LogException(exception);
                }
            }
        }
    }
}
