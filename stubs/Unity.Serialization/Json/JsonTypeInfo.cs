// Stand-in for Unity.Serialization.Json's type lookups: primitives, adapters, migrations and names saved in "$type".
using System;
using System.Collections.Generic;
using System.Reflection;
using Unity.Properties;
using Unity.Serialization.Json.Adapters;
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    internal static class JsonTypeInfo
    {
        private static readonly List<IJsonAdapter> s_BuiltInAdapters = new List<IJsonAdapter> { new BuiltInAdapters() };
        private static Dictionary<string, Type> s_FormerTypeNames;

        internal static bool IsPrimitive(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string);
        }

        internal static IJsonAdapter FindAdapter<T>(List<IJsonAdapter> user, List<IJsonAdapter> global)
        {
            return Find<T>(user) ?? Find<T>(global) ?? Find<T>(s_BuiltInAdapters);
        }

        internal static IJsonMigration<T> FindMigration<T>(List<IJsonMigration> migrations)
        {
            foreach (var migration in migrations)
            {
                if (migration is IJsonMigration<T> typed)
                {
                    return typed;
                }
            }
            return null;
        }

        // A type written as a JSON object of its properties, so "$type" and "$id" can be members of it.
        internal static bool IsObject(Type type, List<IJsonAdapter> user, List<IJsonAdapter> global)
        {
            return !IsPrimitive(type) && !typeof(UnityEngine.Object).IsAssignableFrom(type)
                && PropertyBag.GetPropertyBag(type).IsContainer && JsonTypeOps.Get(type).FindAdapter(user, global) == null;
        }

        internal static string FormerName(Attribute attribute)
        {
            if (attribute is FormerNameAttribute formerName)
            {
                return formerName.OldName;
            }
            var type = attribute.GetType();
            return type.FullName == "UnityEngine.Serialization.FormerlySerializedAsAttribute" ? type.GetProperty("oldName")?.GetValue(attribute) as string : null;
        }

        internal static Type ResolveType(string name)
        {
            var type = Type.GetType(name);
            if (type != null)
            {
                return type;
            }
            lock (s_BuiltInAdapters)
            {
                s_FormerTypeNames ??= FindFormerTypeNames();
            }
            return s_FormerTypeNames.TryGetValue(name, out type) || s_FormerTypeNames.TryGetValue(name.Split(',')[0].Trim(), out type) ? type : null;
        }

        private static Dictionary<string, Type> FindFormerTypeNames()
        {
            var names = new Dictionary<string, Type>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (var type in types)
                {
                    foreach (var attribute in type?.GetCustomAttributes<FormerNameAttribute>(false) ?? Array.Empty<FormerNameAttribute>())
                    {
                        names[attribute.OldName] = type;
                    }
                }
            }
            return names;
        }

        private static IJsonAdapter Find<T>(List<IJsonAdapter> adapters)
        {
            if (adapters != null)
            {
                foreach (var adapter in adapters)
                {
                    if (adapter is IJsonAdapter<T> || adapter is Adapters.Contravariant.IJsonAdapter<T>)
                    {
                        return adapter;
                    }
                }
            }
            return null;
        }
    }

    // Calls the generic writer and reader for a type known only at run time, such as the type named in "$type".
    internal abstract class JsonTypeOps
    {
        private static readonly Dictionary<Type, JsonTypeOps> s_Ops = new Dictionary<Type, JsonTypeOps>();

        internal static JsonTypeOps Get(Type type)
        {
            lock (s_Ops)
            {
                if (!s_Ops.TryGetValue(type, out var ops))
                {
                    ops = (JsonTypeOps)Activator.CreateInstance(typeof(JsonTypeOps<>).MakeGenericType(type));
                    s_Ops.Add(type, ops);
                }
                return ops;
            }
        }

        internal abstract IJsonAdapter FindAdapter(List<IJsonAdapter> user, List<IJsonAdapter> global);

        internal abstract void Write(JsonPropertyWriter writer, object value);

        internal abstract object Read(JsonPropertyReader reader, UnsafeValueView view, object existing);
    }

    internal sealed class JsonTypeOps<T> : JsonTypeOps
    {
        internal override IJsonAdapter FindAdapter(List<IJsonAdapter> user, List<IJsonAdapter> global)
        {
            return JsonTypeInfo.FindAdapter<T>(user, global);
        }

        internal override void Write(JsonPropertyWriter writer, object value)
        {
            writer.WriteValue((T)value, false);
        }

        internal override object Read(JsonPropertyReader reader, UnsafeValueView view, object existing)
        {
            return reader.ReadValue(view, existing == null ? default : (T)existing);
        }
    }
}
