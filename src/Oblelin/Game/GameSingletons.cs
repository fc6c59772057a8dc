/*
 * Builds paired lists of create and destroy delegates once at load, one pair for each concrete
 * singleton class in the InitializationManager assembly that carries
 * SingletonHasGameDataAttribute. Each create delegate reads the type's static instance property
 * and each destroy delegate invokes its static destroy method, both found through
 * SingletonReflection. Index i of both lists refers to the same type.
 */
using Oblelin.Engine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Oblelin.Game
{
    public static class GameSingletons
    {
        public static IReadOnlyList<Func<object>> CreateMethods { get; private set; }
        public static IReadOnlyList<Action> DestroyMethods { get; private set; }

        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            GetMethodLists(out List<Func<object>> createMethods, out List<Action> destroyMethods);

            CreateMethods = createMethods;
            DestroyMethods = destroyMethods;
        }

        private static void GetMethodLists(out List<Func<object>> createMethods, out List<Action> destroyMethods)
        {
            Type[] types = typeof(InitializationManager).Assembly.GetTypes();

            createMethods = new List<Func<object>>();
            destroyMethods = new List<Action>();

            foreach (Type type in types)
            {
                // GetCustomAttributes also returns inherited attributes, so subclasses of a marked
                // class are picked up; that is why abstract types are skipped further down.
                Attribute[] attributes = Attribute.GetCustomAttributes(type);
                if (attributes == null)
                {
                    continue;
                }

                // The attribute does not allow multiple use, so each type adds at most one
                // delegate pair.
                foreach (Attribute a in attributes)
                {
                    if (!(a is SingletonHasGameDataAttribute))
                    {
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

                    if (type.IsAbstract)
                    {
                        continue; //Automatic generic fuckery
                    }

                    // Looked up once per type; the delegates below capture these per-iteration
                    // locals and pass a null target because both members are static.
                    var instanceProperty = SingletonReflection.GetInstanceProperty(type);
                    var destroyMethod = SingletonReflection.GetDestroyMethod(type);

                    createMethods.Add(() =>
                    {
                        return instanceProperty.GetValue(null);
                    });
                    destroyMethods.Add(() =>
                    {
                        destroyMethod.Invoke(null, null);
                    });
                }
            }
        }
    }
}
