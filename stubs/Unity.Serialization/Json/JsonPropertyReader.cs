// Stand-in for Unity.Serialization.Json's property reader: the visitor that fills a value from parsed JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using Unity.Properties;
using Unity.Serialization.Json.Adapters;
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    internal sealed class JsonPropertyReader : PropertyVisitor
    {
        private UnsafeValueView m_View;
        private UnsafeValueView m_Current;
        private Type m_SerializedType;
        private bool m_DisableRootAdapters;
        private bool m_AtRoot;
        private List<IJsonAdapter> m_Adapters;
        private List<IJsonAdapter> m_UserAdapters;
        private List<IJsonMigration> m_Migrations;
        private List<DeserializationEvent> m_Events;
        private SerializedReferences m_References;

        public bool IsLocked { get; private set; }

        public void SetView(UnsafeValueView view)
        {
            m_View = view;
            m_AtRoot = true;
        }

        public void SetSerializedType(Type type)
        {
            m_SerializedType = type;
        }

        public void SetDisableRootAdapters(bool disableRootAdapters)
        {
            m_DisableRootAdapters = disableRootAdapters;
        }

        public void SetGlobalAdapters(List<IJsonAdapter> adapters)
        {
            m_Adapters = adapters;
        }

        public void SetUserDefinedAdapters(List<IJsonAdapter> adapters)
        {
            m_UserAdapters = adapters;
        }

        public void SetGlobalMigrations(List<IJsonMigration> migrations)
        {
            m_Migrations = migrations;
        }

        public void SetEvents(List<DeserializationEvent> events)
        {
            m_Events = events;
        }

        public void SetSerializedReferences(SerializedReferences references)
        {
            m_References = references;
            references?.Clear();
        }

        public IDisposable Lock()
        {
            IsLocked = true;
            return new LockScope(this);
        }

        public override void VisitProperty<TContainer, TValue>(Property<TContainer, TValue> property, ref TContainer container)
        {
            var root = m_AtRoot;
            UnsafeValueView view;
            if (root)
            {
                m_AtRoot = false;
                view = m_View;
            }
            else if (property.HasAttribute<DontSerializeAttribute>() || (view = FindMember(property)) == null)
            {
                return;
            }
            try
            {
                var value = ReadValue(view, property.GetValue(ref container), root);
                if (!property.IsReadOnly)
                {
                    property.SetValue(ref container, value);
                }
            }
            catch (Exception e)
            {
                m_Events.Add(new DeserializationEvent(EventType.Error, e));
            }
        }

        public override void VisitCollection<TCollection, TElement>(CollectionPropertyBag<TCollection, TElement> bag, ref TCollection collection)
        {
            var view = Expect(m_Current, TokenType.Array, typeof(TCollection));
            var elements = new List<TElement>(view.Elements.Count);
            foreach (var element in view.Elements)
            {
                elements.Add(ReadValue<TElement>(element, default));
            }
            collection = bag.Build(collection, elements);
        }

        public override void VisitDictionary<TDictionary, TKey, TValue>(DictionaryPropertyBag<TDictionary, TKey, TValue> bag, ref TDictionary dictionary)
        {
            var pairs = new List<KeyValuePair<TKey, TValue>>();
            if (typeof(TKey) == typeof(string))
            {
                foreach (var member in Expect(m_Current, TokenType.Object, typeof(TDictionary)).Members)
                {
                    pairs.Add(new KeyValuePair<TKey, TValue>((TKey)(object)member.Key, ReadValue<TValue>(member.Value, default)));
                }
            }
            else
            {
                foreach (var element in Expect(m_Current, TokenType.Array, typeof(TDictionary)).Elements)
                {
                    pairs.Add(new KeyValuePair<TKey, TValue>(ReadValue<TKey>(element.Find("Key"), default), ReadValue<TValue>(element.Find("Value"), default)));
                }
            }
            dictionary = bag.Build(dictionary, pairs);
        }

        // Reads view as a T; existing is the value already there, which a container or collection is read into.
        internal T ReadValue<T>(UnsafeValueView view, T existing, bool root = false, bool skipMigration = false)
        {
            if (view.IsNull)
            {
                return default;
            }
            if (!(root && m_DisableRootAdapters) && JsonTypeInfo.FindAdapter<T>(m_UserAdapters, m_Adapters) is IJsonAdapter adapter)
            {
                var serialized = new SerializedValueView(view);
                return adapter is IJsonAdapter<T> typed ? typed.Deserialize(serialized) : (T)((Adapters.Contravariant.IJsonAdapter<T>)adapter).Deserialize(serialized);
            }
            var type = typeof(T);
            if (JsonTypeInfo.IsPrimitive(type))
            {
                if (!TypeConversion.TryConvert(view.Text, out T value))
                {
                    throw new FormatException($"Cannot read '{view.Text}' as {type}");
                }
                return value;
            }
            if (view.Type == TokenType.Object)
            {
                if (view.Find("$ref") is UnsafeValueView reference)
                {
                    return (T)m_References.GetObject(ParseInt(reference));
                }
                var actual = type;
                if (view.Find("$type") is UnsafeValueView typeName)
                {
                    actual = JsonTypeInfo.ResolveType(typeName.Text) ?? throw new TypeLoadException($"Unknown type '{typeName.Text}' in JSON");
                }
                else if (root && m_SerializedType != null && type.IsAssignableFrom(m_SerializedType))
                {
                    actual = m_SerializedType;
                }
                if (actual != type)
                {
                    var inner = JsonTypeInfo.IsObject(actual, m_UserAdapters, m_Adapters) ? view : view.Find("$value");
                    return (T)JsonTypeOps.Get(actual).Read(this, inner, existing != null && existing.GetType() == actual ? existing : null);
                }
                if (!skipMigration && JsonTypeInfo.FindMigration<T>(m_Migrations) is IJsonMigration<T> migration)
                {
                    var version = view.Find("$version") is UnsafeValueView serializedVersion ? ParseInt(serializedVersion) : 0;
                    if (version != migration.Version)
                    {
                        return migration.Migrate(new JsonMigrationContext(version, new SerializedObjectView(view), this));
                    }
                }
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                return existing;
            }
            var bag = PropertyBag.GetPropertyBag<T>();
            var result = existing;
            if (bag.IsContainer)
            {
                Expect(view, TokenType.Object, type);
                if (result == null)
                {
                    result = (T)Activator.CreateInstance(type, true);
                }
                if (view.Find("$id") is UnsafeValueView id)
                {
                    m_References?.AddObject(ParseInt(id), result);
                }
            }
            var parent = m_Current;
            m_Current = view;
            bag.Accept(this, ref result);
            m_Current = parent;
            return result;
        }

        private UnsafeValueView FindMember<TContainer, TValue>(Property<TContainer, TValue> property)
        {
            var view = m_Current.Find(property.Name);
            foreach (var attribute in property.GetAttributes())
            {
                if (view != null)
                {
                    break;
                }
                var formerName = JsonTypeInfo.FormerName(attribute);
                view = formerName == null ? null : m_Current.Find(formerName);
            }
            return view;
        }

        private static UnsafeValueView Expect(UnsafeValueView view, TokenType type, Type target)
        {
            if (view.Type != type)
            {
                throw new FormatException($"Expected a JSON {type} for {target} but found {view.Type}");
            }
            return view;
        }

        private static int ParseInt(UnsafeValueView view)
        {
            return int.Parse(view.Text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private sealed class LockScope : IDisposable
        {
            private readonly JsonPropertyReader m_Reader;

            internal LockScope(JsonPropertyReader reader)
            {
                m_Reader = reader;
            }

            public void Dispose()
            {
                m_Reader.IsLocked = false;
            }
        }
    }
}
