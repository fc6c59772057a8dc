/*
 * Collects the named values an object writes while saving into an in-memory tree, turns that tree
 * into JSON through a DirectDataWriter, and rebuilds it from JSON so the values can be handed back
 * while loading. Write sorts each entry into one of two maps: plain values become typed members,
 * while overridden entries, collections or dictionaries with savable parts, and ISavable objects
 * each get their own child storage, which forms the tree. Serialize writes the members, then the
 * children, then the container, then a "$data" record of every name and assembly-qualified type.
 * Deserialize reads that record first so it can recreate missing members and children by
 * reflection before filling them. Read checks the categories in the same order as Write, so the
 * two must stay in step.
 */
using System.Collections.Generic;
using System;
using Unity.Serialization.Json;
using System.Reflection;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Holds the maps and the build/update logic; DataStorage&lt;T&gt; below supplies the container
    /// type name, the identity check and the creator-based save and load of the container itself.
    /// </summary>
    internal abstract class DataStorage : IDataWriter, IDataReader
    {
        /// <summary>
        /// Serialize writes the name/type index under this key and Deserialize reads it back, so
        /// both must use the same key.
        /// </summary>
        private const string DATA_MEMBER_NAME = "$data";
        
        protected DataContext m_context { get; private set; }
        /// <summary>
        /// Child storages keyed by the name passed to Write; a null Value marks an ISavable entry
        /// that was null when it was written.
        /// </summary>
        private Dictionary<string, NestedDataStorage> m_nested = new Dictionary<string, NestedDataStorage>();
        /// <summary>
        /// Plain values keyed by name, each held in a StorageMember&lt;T&gt; that serializes itself
        /// and reports its type's assembly-qualified name.
        /// </summary>
        private Dictionary<string, IStorageMember> m_members = new Dictionary<string, IStorageMember>();

        /// <summary>
        /// The object this storage describes: given at construction for writes, set by
        /// LoadContainer or SetContainer for reads, and replaced by a parent's Write while
        /// SetContainer runs.
        /// </summary>
        protected object m_container { get; set; }
        /// <summary>
        /// True only while SetContainer runs; it switches Write from building the tree to updating
        /// values already in it.
        /// </summary>
        private bool m_inDeserialization;

        /// <summary>
        /// Recorded in the parent's NestedTypes so Deserialize can recreate this storage through
        /// CreateDataStorage.
        /// </summary>
        protected abstract string ContainerAQN { get; }

        public DataStorage(DataContext context)
        {
            m_context = context;
        }
        
        protected DataStorage(DataContext context, object container) : this(context)
        {
            m_container = container;
        }
        
        // writer
        public void Write<T>(T entry, string name)
        {
            // In update mode, names that are not already in either map are ignored, so
            // SetContainer can never add entries.
            if (m_inDeserialization)
            {
                if (m_members.TryGetValue(name, out IStorageMember member))
                {
                    // The cast requires T to match the member's type; a different T throws
                    // InvalidCastException.
                    StorageMember<T> typedMember = (StorageMember<T>)member;
                    typedMember.Value = entry;
                    m_members[name] = typedMember;
                    return;
                }
                
                if (m_nested.TryGetValue(name, out NestedDataStorage nested))
                {
                    // Only the child's container is swapped here; the child's own members are left
                    // as they are.
                    nested.Value.m_container = entry;
                    return;
                }
            }
            else
            {
                // In build mode the checks run in a fixed order that Read repeats: a registered
                // override wins over everything, then lists of savable elements, then dictionaries
                // with savable keys or values, then ISavable objects, then plain values.
                if (m_context.Overrides.TryGet(out ISaveOverride<T> stepCreator))
                {
                    DataStorage<T> newWriter = new DataStorage<T>(m_context, entry);
                    // The override writes into a fresh child storage rather than this one, which
                    // keeps its names apart from this object's names.
                    stepCreator.Write(newWriter, entry);
                    m_nested[name] = new NestedDataStorage {Name = name, Value = newWriter};
                    return;
                }
                
                if (TypeInfo<T>.IsElementSavable)
                {
                    DataStorage savableList = new DataStorage<T>(m_context, entry);
                    // The list adapter receives the entry and writes its elements into the child
                    // storage.
                    IExternalSerializer serializer = TypeInfo<T>.ListAdapter.Value;
                    serializer.Value = entry;
                    serializer.Serialize(savableList, name);
                    m_nested[name] = new NestedDataStorage {Name = name, Value = savableList};
                    return;
                }

                if (TypeInfo<T>.IsKeySavable || TypeInfo<T>.IsValueSavable)
                {
                    DataStorage savableDictionary = new DataStorage<T>(m_context, entry);
                    IExternalSerializer serializer = TypeInfo<T>.DictionaryAdapter.Value;
                    serializer.Value = entry;
                    serializer.Serialize(savableDictionary, name);
                    m_nested[name] = new NestedDataStorage {Name = name, Value = savableDictionary};
                    return;
                }
                
                // Scenario: entry is regular object that implements ISavable
                if (TypeInfo<T>.IsSavable)
                {
                    DataStorage savable = null;
                    // A null entry still records a child, with a null Value, which Serialize turns
                    // into a null type name and Read turns back into default.
                    if (entry is ISavable receiver)
                    {
                        savable = new DataStorage<T>(m_context, entry);
                        receiver.Serialize(savable);
                    }
                    m_nested[name] = new NestedDataStorage {Name = name, Value = savable};
                    return;
                }
                
                // Reference types with no special handling are kept by reference until Serialize
                // runs, so later changes to the object would appear in the saved data; the warning
                // points this out.
                if (!TypeInfo<T>.IsPrimitive && !TypeInfo<T>.IsValueType)
                {
                    Debug.LogWarning("The value is supposed to be a copy of the data. " +
                                     $"property '{typeof(T).Name}' in '{ContainerAQN}'");
                }
                
                // Scenario: entry is object that does not implement any special behavior.
                m_members[name] = new StorageMember<T> {Name = name, Value = entry};
            }
        }
        
        // reader
        public void Read<T>(ref T entry, string name)
        {
            // Each branch looks only in its own map, so Read must fall into the same category
            // Write chose for this T; a name missing from that map throws KeyNotFoundException.
            if (m_context.Overrides.TryGet(out ISaveOverride<T> stepCreator))
            {
                NestedDataStorage nested = m_nested[name];
                stepCreator.Read(nested.Value, ref entry);
                return;
            }
            
            if (TypeInfo<T>.IsElementSavable)
            {
                NestedDataStorage nested = m_nested[name];
                IExternalSerializer serializer = TypeInfo<T>.ListAdapter.Value;
                // The current entry is handed to the adapter, which fills it from the child
                // storage.
                serializer.Value = entry;
                serializer.Deserialize(nested.Value, name);
                return;
            }

            if (TypeInfo<T>.IsKeySavable || TypeInfo<T>.IsValueSavable)
            {
                NestedDataStorage nested = m_nested[name];
                IExternalSerializer serializer = TypeInfo<T>.DictionaryAdapter.Value;
                serializer.Value = entry;
                serializer.Deserialize(nested.Value, name);
                return;
            }

            if (TypeInfo<T>.IsSavable)
            {
                NestedDataStorage nested = m_nested[name];
                // A null child means the entry was null when it was written, so the entry becomes
                // default.
                if (nested.Value != null)
                {
                    // If the child's container is this entry (the same reference or an equal
                    // value), the entry is deserialized in place, and boxing lets a value-type
                    // entry be updated and copied back; otherwise the child's own container is
                    // filled and replaces the entry.
                    if (nested.Value.IsSame<T>(entry))
                    {
                        object boxed = entry;
                        ((ISavable)boxed).Deserialize(nested.Value);
                        entry = (T)boxed;
                        return;
                    }
                    ((ISavable)nested.Value.m_container).Deserialize(nested.Value);
                    entry = (T)nested.Value.m_container;
                }
                else
                {
                    entry = default;
                }
                return;
            }
            
            // Plain values are copied out of their member; the cast requires T to match the
            // member's type.
            IStorageMember member = m_members[name];
            entry = ((StorageMember<T>)member).Value;
        }

        /// <summary>
        /// Lets Read decide whether a child's container is the caller's current entry, so it can be
        /// filled in place instead of replaced.
        /// </summary>
        protected abstract bool IsSame<T>(T entry);

        public void Serialize(DirectDataWriter writer)
        {
            // The index arrays are sized from the maps before iteration, so each map's entries
            // fill positions 0 to Count-1 in enumeration order.
            StorageData storageData = new StorageData()
            {
                NestedNames = new string[m_nested.Count],
                NestedTypes = new string[m_nested.Count],
                
                PropertyNames = new string[m_members.Count],
                PropertyTypes = new string[m_members.Count],
            };
            
            {
                int index = 0;
                foreach (KeyValuePair<string, IStorageMember> keyValue in m_members)
                {
                    IStorageMember member = keyValue.Value;
                    // Each member writes its own value under its name; the index only records the
                    // name and type beside it.
                    member.Serialize(ref writer);

                    storageData.PropertyNames[index] = member.Name;
                    storageData.PropertyTypes[index] =  member.TypeAssemblyQualifiedName;
                    index++;
                }
            }

            {
                int index = 0;
                foreach (KeyValuePair<string, NestedDataStorage> keyValue in m_nested)
                {
                    NestedDataStorage nested = keyValue.Value;
                    writer.WriteDataStorage(nested.Value, nested.Name);
                    
                    storageData.NestedNames[index] = nested.Name;
                    // A null child records a null type, which Deserialize reads as "no storage to
                    // recreate".
                    storageData.NestedTypes[index] =  nested.Value?.ContainerAQN;
                    index++;
                }
            }

            // The container (only when a creator exists for the type) and the index are written
            // after all entries, into the same JSON object as those entries.
            SaveContainer(ref writer);
            writer.Write(storageData, DATA_MEMBER_NAME);
        }
        
        public void Deserialize(DirectDataReader reader)
        {
            StorageData storageData = new StorageData();
            // The index is read first because it names the members and children that the following
            // steps must create.
            reader.Read(ref storageData, DATA_MEMBER_NAME);

            // LoadContainer may replace m_container with a newly created object, so it has to run
            // before the callback check.
            LoadContainer(reader);
            
            // The receiver is told that loading is starting and is added to the context's
            // Receivers list.
            if (m_container is ISavableCallbackReceiver savableReceiver)
            {
                savableReceiver.OnBeforeDeserialize();
                m_context.Receivers.Add(savableReceiver);
            }

            for (int index = 0; index < storageData.PropertyNames.Length; index++)
            {
                // Entries that already exist keep their objects; only unknown names are created,
                // from the saved type name.
                if (m_members.TryGetValue(storageData.PropertyNames[index], out IStorageMember member)) 
                    continue;
                
                // Type.GetType must resolve the saved assembly-qualified name; a null result makes
                // MakeGenericType throw.
                member = CreateMember(Type.GetType(storageData.PropertyTypes[index]));
                member.Name = storageData.PropertyNames[index];
                m_members.Add(member.Name, member);
            }

            for (int index = 0; index < storageData.NestedNames.Length; index++)
            {
                string name = storageData.NestedNames[index];
                if (!m_nested.TryGetValue(name, out NestedDataStorage nested))
                {
                    // A null saved type gives a null child, matching an ISavable entry that was
                    // null at write time.
                    DataStorage innerData = storageData.NestedTypes[index] != null ? CreateDataStorage(Type.GetType(storageData.NestedTypes[index]), m_context) : null;
                    m_nested.Add(name, new NestedDataStorage() {Name = name, Value = innerData});
                }
            }
            
            // Values are read only after both maps are complete, each member and child from the
            // JSON property with its own name.
            foreach (KeyValuePair<string, IStorageMember> keyValue in m_members)
            {
                keyValue.Value.Deserialize(ref reader);
            }
            
            foreach (KeyValuePair<string, NestedDataStorage> keyValue in m_nested)
            {
                NestedDataStorage nested = keyValue.Value;
                reader.ReadDataStorage(ref nested.Value, nested.Name);
            }
        }

        /// <summary>
        /// Binds this storage to a live object: the object's Serialize runs against this storage in
        /// update mode, so each Write it makes pushes its current value into the matching member or
        /// child.
        /// </summary>
        public void SetContainer<T>(T container)
        {
            m_container = container;
            m_inDeserialization = true;
            try
            {
                if (m_container is ISavable savable)
                    savable.Serialize(this);
            }
            finally
            {
                // The flag is reset in finally so an exception from the object's Serialize cannot
                // leave Write stuck in update mode.
                m_inDeserialization = false;
            }
        }

        protected abstract void LoadContainer(DirectDataReader reader);
        protected abstract void SaveContainer(ref DirectDataWriter writer);
        
        /// <summary>
        /// The member type is known only as a string at load time, so the closed StorageMember type
        /// is built by reflection.
        /// </summary>
        private static IStorageMember CreateMember(Type innerType)
        {
            return (IStorageMember)Activator.CreateInstance(typeof(StorageMember<>).MakeGenericType(innerType));
        }
        
        /// <summary>
        /// Calls the DataStorage&lt;T&gt;(DataContext) constructor, leaving the container to be set
        /// later by LoadContainer or Read.
        /// </summary>
        private static DataStorage CreateDataStorage(Type containerType, DataContext context)
        {
            return (DataStorage)Activator.CreateInstance(typeof(DataStorage<>).MakeGenericType(containerType), context);
        }
        
        /// <summary>
        /// A class, so entries in m_nested are shared references; ReadDataStorage takes Value by
        /// ref and may set it to null.
        /// </summary>
        private class NestedDataStorage
        {
            public string Name;
            public DataStorage Value;
        }
        /// <summary>
        /// Parallel arrays: PropertyNames[i] pairs with PropertyTypes[i], and NestedNames[i] with
        /// NestedTypes[i].
        /// </summary>
        private struct StorageData
        {
            public string[] PropertyTypes;
            public string[] PropertyNames;
            
            public string[] NestedNames;
            public string[] NestedTypes;
        }
    }
    
    /// <summary>
    /// Ties the storage to container type T, which fixes the type name recorded for it and the
    /// creator used to save and load the container.
    /// </summary>
    internal class DataStorage<T> : DataStorage
    {
        public DataStorage(DataContext context) : base(context)
        {
        }
        
        public DataStorage(DataContext context, T container) : base(context, container)
        {
        }
        
        protected override string ContainerAQN => TypeInfo<T>.AssemblyQualifiedName;

        /// <summary>
        /// The same reference counts first; otherwise a container of type TObject is compared with
        /// the default equality comparer, which for value types compares contents.
        /// </summary>
        protected override bool IsSame<TObject>(TObject entry)
        {
            if ((object)entry == m_container)
            {
                return true;
            }
            if (m_container is TObject local)
            {
                return EqualityComparer<TObject>.Default.Equals(entry, local);
            }

            return false;
        }

        protected override void LoadContainer(DirectDataReader reader)
        {
            // Only types with a registered creator store the container itself; other storages get
            // theirs from Read or SetContainer.
            if (m_context.Creators.TryGet(out ICreator<T> creator))
            {
                string aqn = null;
                reader.Read(ref aqn, "$type");
                SerializedValueView child = reader.GetChild("$container");
                DirectDataReader readerInnerObject = new DirectDataReader(child, reader);
                // An unresolved type name yields null, which skips the check and is passed on to
                // the creator.
                Type containerType = Type.GetType(aqn);
                if (containerType != null && !typeof(T).IsAssignableFrom(containerType))
                {
                    throw new InvalidOperationException($"Failed to read '{typeof(T).Name}'. Type '{containerType.FullName}' is not assignable to it");
                }
                m_container = creator.Load(readerInnerObject, containerType);
            }
        }

        protected override void SaveContainer(ref DirectDataWriter writer)
        {
            if (m_context.Creators.TryGet(out ICreator<T> creator))
            {
                // The runtime type is saved rather than T, so a derived container is recreated as
                // its own type on load.
                string aqn = m_container.GetType().AssemblyQualifiedName;
                writer.Write(aqn, "$type");
                writer.WriteCreator((T)m_container, "$container", creator);
            }
        }
    }
}
