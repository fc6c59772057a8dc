// Stand-in for Unity.Entities.DefaultWorldInitialization: builds the default world with every auto-created system in its group (all systems exist before any OnCreate runs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Unity.Entities
{
    public static class DefaultWorldInitialization
    {
        static readonly Type[] s_RootGroups = { typeof(InitializationSystemGroup), typeof(SimulationSystemGroup), typeof(PresentationSystemGroup) };

        /// <summary>
        /// editorWorld is ignored in this stub; Unity uses it to choose which systems the world
        /// gets by their world filter flags.
        /// </summary>
        public static World Initialize(string defaultWorldName, bool editorWorld = false)
        {
            var world = new World(defaultWorldName);
            World.DefaultGameObjectInjectionWorld = world;
            AddSystemsToRootLevelSystemGroups(world, GetAllSystems());
            WorldPlayerLoop.Add(world);
            return world;
        }

        /// <summary>
        /// Unlike Unity's version, this takes no world filter flags, so it returns every eligible
        /// system type whatever its [WorldSystemFilter] says.
        /// </summary>
        public static IReadOnlyList<Type> GetAllSystems()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDefined(typeof(DisableAutoCreationAttribute)))
                .SelectMany(TypesOf)
                .Where(t => typeof(ComponentSystemBase).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
                    && t.GetConstructor(Type.EmptyTypes) != null && !t.IsDefined(typeof(DisableAutoCreationAttribute), false))
                .ToList();
        }

        static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null);
            }
        }

        public static void AddSystemsToRootLevelSystemGroups(World world, IEnumerable<Type> systemTypes)
        {
            foreach (var root in s_RootGroups)
            {
                world.GetOrCreateSystem(root);
            }
            // All are added before any is created, so a system finds the others in its OnCreate.
            var created = world.GetOrCreateSystems(systemTypes);
            foreach (var system in created)
            {
                var type = system.GetType();
                if (s_RootGroups.Contains(type))
                {
                    continue;
                }
                var groups = type.GetCustomAttributes<UpdateInGroupAttribute>(true).Select(a => a.GroupType).ToList();
                if (groups.Count == 0)
                {
                    groups.Add(typeof(SimulationSystemGroup));
                }
                foreach (var groupType in groups)
                {
                    if (world.GetExistingSystem(groupType) is ComponentSystemGroup group)
                    {
                        group.AddSystemToUpdateList(system);
                    }
                }
            }
        }
    }
}
