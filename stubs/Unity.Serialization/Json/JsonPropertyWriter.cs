// Stand-in for Unity.Serialization.Json's property writer: the visitor that turns a value into JSON.
using System;
using System.Collections.Generic;
using Unity.Properties;
using Unity.Serialization.Json.Adapters;

namespace Unity.Serialization.Json
{
    internal sealed class JsonPropertyWriter : PropertyVisitor
    {
        private readonly JsonWriter m_Writer;
        private readonly List<IJsonAdapter> m_UserAdapters;
        private readonly List<IJsonAdapter> m_Adapters = JsonSerialization.GetGlobalAdapters();
        private readonly List<IJsonMigration> m_Migrations = JsonSerialization.GetGlobalMigrations();
        private readonly bool m_DisableRootAdapters;
        private readonly SerializedReferences m_References;
        private readonly bool m_CollectReferences;
        private bool m_AtRoot;
        private Type m_PendingType;

        // With collectReferences set, the pass only finds the objects met more than once; its text is thrown away.
        internal JsonPropertyWriter(JsonWriter writer, JsonSerializationParameters parameters, SerializedReferences references, bool collectReferences)
        {
            m_Writer = writer;
            m_UserAdapters = parameters.UserDefinedAdapters;
            m_DisableRootAdapters = parameters.DisableRootAdapters;
            m_References = references;
            m_CollectReferences = collectReferences;
        }

        internal void Write<T>(T value)
        {
            var wrapper = new PropertyWrapper<T>(value);
            m_AtRoot = true;
            PropertyContainer.Visit(ref wrapper, this);
        }

        public override void VisitProperty<TContainer, TValue>(Property<TContainer, TValue> property, ref TContainer container)
        {
            if (m_AtRoot)
            {
                m_AtRoot = false;
                WriteValue(property.GetValue(ref container), true);
                return;
            }
            if (property.HasAttribute<DontSerializeAttribute>())
            {
                return;
            }
            m_Writer.WriteKey(property.Name);
            WriteValue(property.GetValue(ref container), false);
        }

        public override void VisitCollection<TCollection, TElement>(CollectionPropertyBag<TCollection, TElement> bag, ref TCollection collection)
        {
            m_Writer.WriteBeginArray();
            foreach (var element in collection)
            {
                WriteValue(element, false);
            }
            m_Writer.WriteEndArray();
        }

        public override void VisitDictionary<TDictionary, TKey, TValue>(DictionaryPropertyBag<TDictionary, TKey, TValue> bag, ref TDictionary dictionary)
        {
            if (typeof(TKey) == typeof(string))
            {
                m_Writer.WriteBeginObject();
                foreach (var pair in dictionary)
                {
                    m_Writer.WriteKey((string)(object)pair.Key);
                    WriteValue(pair.Value, false);
                }
                m_Writer.WriteEndObject();
                return;
            }
            m_Writer.WriteBeginArray();
            foreach (var pair in dictionary)
            {
                m_Writer.WriteBeginObject();
                m_Writer.WriteKey("Key");
                WriteValue(pair.Key, false);
                m_Writer.WriteKey("Value");
                WriteValue(pair.Value, false);
                m_Writer.WriteEndObject();
            }
            m_Writer.WriteEndArray();
        }

        internal void WriteValue<T>(T value, bool root)
        {
            if (value == null)
            {
                m_Writer.WriteNull();
                return;
            }
            if (!(root && m_DisableRootAdapters) && WriteAdapter(value))
            {
                return;
            }
            var type = value.GetType();
            if (type != typeof(T))
            {
                WritePolymorphic(value, type);
                return;
            }
            if (JsonTypeInfo.IsPrimitive(type))
            {
                WritePrimitive(value);
                return;
            }
            if (value is UnityEngine.Object)
            {
                m_Writer.WriteNull();
                return;
            }
            var bag = PropertyBag.GetPropertyBag<T>();
            if (bag.IsContainer)
            {
                WriteObject(bag, value);
                return;
            }
            bag.Accept(this, ref value);
        }

        private bool WriteAdapter<T>(T value)
        {
            var adapter = JsonTypeInfo.FindAdapter<T>(m_UserAdapters, m_Adapters);
            if (adapter == null)
            {
                return false;
            }
            m_Writer.WritePrefix();
            var buffer = new JsonStringBuffer(m_Writer.Buffer);
            if (adapter is IJsonAdapter<T> typed)
            {
                typed.Serialize(buffer, value);
            }
            else
            {
                ((Adapters.Contravariant.IJsonAdapter<T>)adapter).Serialize(buffer, value);
            }
            return true;
        }

        private void WritePolymorphic(object value, Type type)
        {
            if (value is UnityEngine.Object)
            {
                m_Writer.WriteNull();
                return;
            }
            var ops = JsonTypeOps.Get(type);
            if (JsonTypeInfo.IsObject(type, m_UserAdapters, m_Adapters))
            {
                m_PendingType = type;
                ops.Write(this, value);
                return;
            }
            m_Writer.WriteBeginObject();
            m_Writer.WriteKey("$type");
            m_Writer.WriteValue(type.AssemblyQualifiedName);
            m_Writer.WriteKey("$value");
            ops.Write(this, value);
            m_Writer.WriteEndObject();
        }

        private void WriteObject<T>(PropertyBag<T> bag, T value)
        {
            var type = m_PendingType;
            m_PendingType = null;
            var id = -1;
            if (m_References != null && !typeof(T).IsValueType)
            {
                if (m_CollectReferences && !m_References.AddSeen(value))
                {
                    m_Writer.WriteNull();
                    return;
                }
                if (!m_CollectReferences && m_References.IsShared(value))
                {
                    if (m_References.TryGetId(value, out var known))
                    {
                        m_Writer.WriteBeginObject();
                        m_Writer.WriteKey("$ref");
                        m_Writer.WriteValue(known);
                        m_Writer.WriteEndObject();
                        return;
                    }
                    id = m_References.AddId(value);
                }
            }
            m_Writer.WriteBeginObject();
            if (type != null)
            {
                m_Writer.WriteKey("$type");
                m_Writer.WriteValue(type.AssemblyQualifiedName);
            }
            if (id >= 0)
            {
                m_Writer.WriteKey("$id");
                m_Writer.WriteValue(id);
            }
            if (JsonTypeInfo.FindMigration<T>(m_Migrations) is IJsonMigration<T> migration)
            {
                m_Writer.WriteKey("$version");
                m_Writer.WriteValue(migration.Version);
            }
            bag.Accept(this, ref value);
            m_Writer.WriteEndObject();
        }

        private void WritePrimitive(object value)
        {
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                    m_Writer.WriteValue((bool)value);
                    break;
                case TypeCode.Char:
                    m_Writer.WriteValue((char)value);
                    break;
                case TypeCode.String:
                    m_Writer.WriteValue((string)value);
                    break;
                case TypeCode.Single:
                    m_Writer.WriteValue((float)value);
                    break;
                case TypeCode.Double:
                    m_Writer.WriteValue((double)value);
                    break;
                case TypeCode.UInt64:
                    m_Writer.WriteValue(Convert.ToUInt64(value));
                    break;
                default:
                    m_Writer.WriteValue(Convert.ToInt64(value));
                    break;
            }
        }
    }
}
