/*
 * At runtime load, scans the assembly that defines InitializationManager for classes that carry
 * InitializableSingletonAttribute, and stores a delegate for each valid one that reads its
 * singleton instance. Types that lack IInitializable, the Singleton base or a default constructor
 * are logged and skipped; abstract ones are skipped silently. InstanceMethods stays null until
 * Setup has run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Oblelin.Engine
{
    public static class InitializableCollection
    {
        private static readonly Type INITIALIZABLE_INTERFACE_TYPE = typeof(IInitializable);
        private static readonly Type MONOBEHAVIOUR_TYPE = typeof(MonoBehaviour);
        
        public static IReadOnlyList<Func<IInitializable>> InstanceMethods { get; private set; }

        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            InstanceMethods = GetInstanceMethods();
        }

        private static List<Func<IInitializable>> GetInstanceMethods()
        {
            var initManagerDefAssembly = typeof(InitializationManager).Assembly;
            var types = initManagerDefAssembly.GetTypes();
            var list = new List<Func<IInitializable>>();

            foreach (var type in types)
            {
                // This overload includes inherited attributes, so a subclass of a marked class is
                // picked up as well.
                var attributes = Attribute.GetCustomAttributes(type);
                if (attributes == null)
                {
                    continue;
                }

                foreach (var attribute in attributes)
                {
                    if (!(attribute is InitializableSingletonAttribute))
                    {
                        continue;
                    }

                    if (!INITIALIZABLE_INTERFACE_TYPE.IsAssignableFrom(type))
                    {
                        Debug.LogError($"[GAME_INITIALIZATION] {type.Name} must be derived from IInitializable");
                        continue;
                    }

                    if (!SingletonReflection.IsAssignableFrom(type))
                    {
                        Debug.LogError($"[GAME_INITIALIZATION] {type.Name} must be derived from Singleton<>");
                        continue;
                    }

                    if (!type.HasDefaultConstructor())
                    {
                        Debug.LogError($"[GAME_INITIALIZATION] {type.Name} must have default constructor");
                        continue;
                    }
                    
                    // This check comes after the others, so an abstract type that fails one of
                    // them is still logged.
                    if (type.IsAbstract)
                    {
                        continue;
                    }

                    var instanceProperty = SingletonReflection.GetInstanceProperty(type);
                    // The property is read each time the delegate runs, not during the scan, so
                    // the scan never touches the singleton.
                    list.Add(() => (IInitializable)instanceProperty.GetValue(null));
                }
            }

            return list;
        }
    }
}
