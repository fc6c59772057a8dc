/*
 * Owns one instance of every concrete ITelemetryData type that reflection finds in the loaded
 * assemblies, all created in the constructor. Init enables every collector; Deinit disables them
 * and then clears them. A flag guards Enable and Disable, so repeated calls do nothing. Serialize
 * stores each collector's data, tagged with its assembly-qualified type name, as UTF-8 JSON.
 * Deserialize resolves those names back to types and hands each collector the data stored for its
 * exact runtime type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Unity.Collections;
using Unity.Serialization.Json;
using UnityEngine;

namespace Oblelin.Engine
{
    [InitializableSingleton]
    public class TelemetrySystem : Singleton<TelemetrySystem>, IInitializable
    {
        /// <summary>
        /// One saved record: a collector's own data plus the type name used to find the matching
        /// collector on load.
        /// </summary>
        private struct CollectorData
        {
            public object Data;
            public string TypeName;
        }

        private static readonly Type m_telemetryCollectorType = typeof(ITelemetryData);

        private readonly Dictionary<Type, ITelemetryData> m_collectors;

        private bool m_enabled;

        public IEnumerable<Type> Dependencies => null;

        public TelemetrySystem()
        {
            var types = GetCollectorTypes();
            m_collectors = new Dictionary<Type, ITelemetryData>(types.Count);
            foreach (var type in types)
            {
                // Activator.CreateInstance needs a public parameterless constructor, so every
                // collector type must provide one.
                var collector = (ITelemetryData)Activator.CreateInstance(type);
                m_collectors.Add(type, collector);
            }
        }

        private void Enable()
        {
            if (m_enabled)
            {
                return;
            }
            m_enabled = true;
            foreach (var collector in m_collectors.Values)
            {
                collector.Enable();
            }
        }

        private void Disable()
        {
            if (!m_enabled)
            {
                return;
            }
            m_enabled = false;
            foreach (var collector in m_collectors.Values)
            {
                collector.Disable();
            }
        }

        /// <summary>
        /// Clears collectors whether or not they are enabled.
        /// </summary>
        private void Clear()
        {
            foreach (var collector in m_collectors.Values)
            {
                collector.Clear();
            }
        }

        /// <summary>
        /// Record order follows dictionary enumeration; Deserialize matches by type name, so the
        /// order does not matter.
        /// </summary>
        public byte[] Serialize()
        {
            var collectors = new List<CollectorData>(m_collectors.Count);
            foreach (var collector in m_collectors.Values)
            {
                collectors.Add(new CollectorData
                {
                    TypeName = collector.GetType().AssemblyQualifiedName,
                    Data = collector.Serialize(),
                });
            }

            using var writer = new JsonWriter(Allocator.TempJob);
            JsonSerialization.ToJson(writer, collectors);
            string json = writer.ToString();
            return Encoding.UTF8.GetBytes(json);
        }

        public void Deserialize(byte[] bytes)
        {
            if (bytes == null)
            {
                return;
            }
            string json = Encoding.UTF8.GetString(bytes);
            var collectors = JsonSerialization.FromJson<List<CollectorData>>(json);

            // Dictionary.Add throws if two records carry the same type name.
            var dataCache = new Dictionary<Type, object>(collectors.Count);
            foreach (var item in collectors)
            {
                // A name that no longer resolves, such as a renamed or removed collector type, is
                // logged and its data dropped.
                var type = Type.GetType(item.TypeName);
                if (type == null)
                {
                    Debug.LogError($"[TELEMETRY] Type not found '{item.TypeName}'");
                    continue;
                }
                dataCache.Add(type, item.Data);
            }

            // A collector with no saved record keeps its current state.
            foreach (var collector in m_collectors.Values)
            {
                if (!dataCache.TryGetValue(collector.GetType(), out var data))
                {
                    Debug.LogError($"[TELEMETRY] Save not found for '{collector.GetType()}'");
                    continue;
                }
                collector.Deserialize(data);
            }
        }

        /// <summary>
        /// Lookup is by exact type. Asking for a base class or interface of a collector fails and
        /// returns default, which is null for reference types.
        /// </summary>
        public TData Get<TData>() where TData : ITelemetryData
        {
            if (m_collectors.TryGetValue(typeof(TData), out var data))
            {
                return (TData)data;
            }
            Debug.LogError($"[TELEMETRY] Failed to find '{typeof(TData)}'");
            return default;
        }

        public ITelemetryData Get(Type type)
        {
            if (m_collectors.TryGetValue(type, out var data))
            {
                return data;
            }
            Debug.LogError($"[TELEMETRY] Failed to find '{type}'");
            return default;
        }

        /// <summary>
        /// Scans every loaded assembly, so the set depends on what is loaded when the constructor
        /// runs. Interfaces and abstract types deriving from ITelemetryData are skipped.
        /// </summary>
        public static List<Type> GetCollectorTypes()
        {
            var results = new List<Type>(10);
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                var types = assembly.GetTypes();
                foreach (var type in types)
                {
                    if (m_telemetryCollectorType.IsAssignableFrom(type) && type != m_telemetryCollectorType && !type.IsAbstract)
                    {
                        results.Add(type);
                    }
                }
            }
            return results;
        }

        public Task Init()
        {
            Enable();
            return Task.CompletedTask;
        }

        public Task Deinit()
        {
            Disable();
            Clear();
            return Task.CompletedTask;
        }
    }
}
