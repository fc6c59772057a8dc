/*
 * Streams save data as nested JSON objects through a Unity JsonWriter. Write<T> routes each value
 * by its type: a registered save override, a key- or value-savable type serialized through its
 * dictionary adapter, an ISavable, or plain JSON serialization. Nested sections get a fresh writer
 * built from the current one. It shares the same JsonWriter, parameters and collections, while the
 * caller opens and closes the surrounding object. The public constructor opens the root object and
 * Dispose closes it, so every write must happen between the two.
 */
using System;
using Unity.Serialization.Json;

namespace Oblelin.Game.SaveLoad
{
    internal struct DirectDataWriter : IDataWriter, IDisposable
    {
        /// <summary>
        /// Shared by every writer instance; WriteValue looks here for a typed writer matching the
        /// value's type.
        /// </summary>
        private static TypeWriter m_typeWriter = new TypeWriter();
        
        private JsonWriter m_jsonWriter;
        private JsonSerializationParameters m_params;
        
        private CreatorCollection m_creators;
        private OverrideCollection m_overrides;
        
        /// <summary>
        /// Counts members written at this nesting level; each public write method adds one after
        /// finishing its member.
        /// </summary>
        private int m_memberCount;
        private int m_indent;

        /// <summary>
        /// Opens the root JSON object at once, so a using block around this writer brackets the
        /// whole output with matching braces.
        /// </summary>
        public DirectDataWriter(JsonWriter writer, JsonSerializationParameters parameters, CreatorCollection creators, OverrideCollection overrides)
        {
            m_jsonWriter = writer;
            m_params = parameters;
            
            m_creators = creators;
            m_overrides = overrides;
            
            m_memberCount = 0;
            m_indent = 0;

            m_jsonWriter.WriteBeginObject();
        }
        
        /// <summary>
        /// Used for nested sections. It writes no opening brace itself, because the caller has
        /// already written one and will close it after the nested writer is done. The member count
        /// restarts at zero for the new level.
        /// </summary>
        internal DirectDataWriter(DirectDataWriter other)
        {
            m_params = other.m_params;
            m_creators = other.m_creators;
            m_overrides = other.m_overrides;
            m_jsonWriter = other.m_jsonWriter;
            m_memberCount = 0;
            m_indent = other.m_indent;
        }

        public void Dispose()
        {
            WriteEndObject();
        }
        
        /// <summary>
        /// Checks run in a fixed order and the first match wins: override, dictionary-adapter
        /// savable, ISavable, then plain JSON. A type with an override never reaches the savable
        /// paths.
        /// </summary>
        public void Write<T>(T entry, string name)
        {
            WriteKey(name, m_memberCount);
            
            if (m_overrides.TryGet<T>(out ISaveOverride<T> stepCreator))
            {
                WriteBeginObject();
                stepCreator.Write(new DirectDataWriter(this), entry);
                WriteEndObject();
                m_memberCount++;
                return;
            }
            
            // Savable output is an object laid out as {"$meta": {...}, "$creator": {...} if a
            // creator is registered, "$object": {...}}.
            if (TypeInfo<T>.IsKeySavable || TypeInfo<T>.IsValueSavable)
            {
                WriteBeginObject();

                WriteMeta(ref entry);

                // Starts at 1 because $meta took slot 0. With a creator, $creator takes 1 and
                // $object takes 2; without one, $object takes 1.
                int innerCounter = 1;
                TryWriteCreators(ref entry, ref innerCounter);

                IExternalSerializer serializer = TypeInfo<T>.DictionaryAdapter.Value;
                serializer.Value = entry;
                
                WriteKey("$object", innerCounter++);
                WriteBeginObject();
                serializer.Serialize(new DirectDataWriter(this), name);
                WriteEndObject();

                WriteEndObject();
                m_memberCount++;
                return;
            }
            
            if (TypeInfo<T>.IsSavable)
            {
                WriteBeginObject();

                WriteMeta(ref entry);

                int innerCounter = 1;
                TryWriteCreators(ref entry, ref innerCounter);

                WriteKey("$object", innerCounter++);
                // A type can be marked savable while the runtime value is null or not an ISavable;
                // then $object is written as JSON null.
                if (entry is ISavable receiver)
                {
                    WriteBeginObject();
                    receiver.Serialize(new DirectDataWriter(this));
                    WriteEndObject();
                }
                else
                {
                    m_jsonWriter.WriteNull();
                }

                WriteEndObject();
                m_memberCount++;
                return;
            }
            
            // Fallback for all other types: Unity's serializer writes the value directly, using
            // the stored parameters.
            JsonSerialization.ToJson(m_jsonWriter, entry, m_params);
            m_memberCount++;
        }

        public void WriteEntry(ISaveEntry step)
        {
            WriteKey(step.Name, m_memberCount);
            WriteBeginObject();
            
            step.Serialize(new DirectDataWriter(this));
            
            WriteEndObject();
            m_memberCount++;
        }
        
        public void WriteCreator<T>(T entry, string name, ICreator<T> creator)
        {
            WriteCreator(entry, name, creator, ref m_memberCount);
        }
        
        /// <summary>
        /// The counter is passed by ref so the public overload advances m_memberCount, while
        /// TryWriteCreators advances the caller's inner counter.
        /// </summary>
        private void WriteCreator<T>(T entry, string name, ICreator<T> creator, ref int counter)
        {
            WriteKey(name, counter++);
            WriteBeginObject();
            creator.Save(new DirectDataWriter(this), entry);
            WriteEndObject();
        }
        
        private bool TryWriteCreators<T>(ref T entry, ref int counter)
        {
            if (m_creators.TryGet(out ICreator<T> creator))
            {
                WriteCreator(entry, "$creator", creator, ref counter);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Always takes key slot 0 inside the savable object. It records the value's runtime type,
        /// which may be a subclass of T, or null when HasValue reports no value.
        /// </summary>
        private void WriteMeta<T>(ref T entry)
        {
            WriteKey("$meta", 0);
            WriteBeginObject();
            
            int counter = 0;

            WriteKey("$hasValue", counter++);
            bool hasValue = TypeInfo<T>.HasValue(entry);
            WriteValue(hasValue);
            
            WriteKey("$hasValue", counter++);
            string assemblyQualifiedName = hasValue ? entry.GetType().AssemblyQualifiedName : null;
            WriteValue(assemblyQualifiedName);

            WriteEndObject();
        }
        
        /// <summary>
        /// A null storage still uses up a member slot and is written as JSON null.
        /// </summary>
        internal void WriteDataStorage(DataStorage value, string name)
        {
            WriteKey(name, m_memberCount);
            if (value != null)
            {
                WriteBeginObject();
                value.Serialize(new DirectDataWriter(this));
                WriteEndObject();
            }
            else
            {
                m_jsonWriter.WriteNull();
            }
            m_memberCount++;
        }

        private void WriteKey(string name, int memberCount)
        {
            m_jsonWriter.WriteKey(name);
        }

        /// <summary>
        /// Uses the shared type writer only if it implements ITypeWriter for exactly TValue.
        /// </summary>
        private void WriteValue<TValue>(TValue value)
        {
            if (m_typeWriter is ITypeWriter<TValue> typedWriter)
            {
                typedWriter.Write(m_jsonWriter, value);
                return;
            }
            m_jsonWriter.WriteValue("value");
        }
        
        private void WriteBeginObject()
        {
            m_jsonWriter.WriteBeginObject();
        }
        private void WriteEndObject()
        {
            m_jsonWriter.WriteEndObject();
        }
    }
}
