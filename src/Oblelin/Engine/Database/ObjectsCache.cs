/*
 * Caches filtered object lists for ObjectDatabase.GetObjectsCached. DatabaseFilter<TObject> keeps
 * one static dictionary per object type, mapping call-site id to result list. Its static
 * constructor registers that dictionary with DatabaseFiltersManager, so Cleanup can clear the
 * caches of every type at once. Cached lists are only emptied by Cleanup; nothing here refreshes
 * them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Oblelin.Engine.Database
{
    internal static class DatabaseFilter<TObject>
        where TObject : DatabaseObject
    {
        private const int MAX_RESULT_COUNT = 200;

        private static Dictionary<FilterId, IReadOnlyList<TObject>> m_results;
        
        static DatabaseFilter()
        {
            // One dictionary may cover multiple objectDb instances
            m_results = new Dictionary<FilterId, IReadOnlyList<TObject>>();
            // Registration happens on the first use of each closed type, so a type that hasn't
            // been used yet isn't in the manager.
            DatabaseFiltersManager.Reg(m_results);
        }
        
        public static IReadOnlyList<TObject> GetObjects(FilterData<TObject> filter, IReadOnlyList<DatabaseObject> containers, Dictionary<ConfigId, DatabaseObjectState> states)
        {
            // A hit returns the stored list even if the containers or states have changed since it
            // was built.
            if (!m_results.TryGetValue(filter.Id, out var objects))
            {
                objects = FetchObjects(filter.Predicate, containers, states);
                m_results.Add(filter.Id, objects);
            }
            
            // The check runs after the add, so the 201st distinct call site for one type triggers
            // the log. The result is still cached and returned.
            if (m_results.Count > MAX_RESULT_COUNT)
            {
                Debug.LogError($"There are more than {MAX_RESULT_COUNT} results cached. Something goes wrong");
            }

            return objects;
        }

        private static List<TObject> FetchObjects(Func<TObject, bool> predicate, IReadOnlyList<DatabaseObject> containers, Dictionary<ConfigId, DatabaseObjectState> states)
        {
            var objects = new List<TObject>();
            
            foreach (var container in containers)
            {
                // The same enabled rule as ObjectDatabase: no state entry means enabled.
                if (!states.TryGetValue(container.Id, out var state) || state.IsEnabled)
                {
                    if (container is TObject cast)
                    {
                        if (predicate == null || predicate(cast))
                        {
                            objects.Add(cast);
                        }
                    }
                }
            }

            return objects;
        }
    }

    internal static class DatabaseFiltersManager
    {
        private static List<System.Collections.IDictionary> m_resultCaches { get; } = new List<System.Collections.IDictionary>();

        public static void Reg(System.Collections.IDictionary dictionary)
        {
            m_resultCaches.Add(dictionary);
        }

        public static void Cleanup()
        {
            // Each dictionary is cleared in place and stays registered for reuse.
            foreach (var resultCache in m_resultCaches)
            {
                resultCache.Clear();
            }
        }
    }
}
