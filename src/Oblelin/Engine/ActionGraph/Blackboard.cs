using System.Collections.Generic;
using System.Linq;
using System;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    [Serializable]
    public class Blackboard : IEnumerable<Property>, ISerializationCallbackReceiver
    {
        #region Private Fields
        [SerializeField]
        private List<Property> m_properties = new List<Property>();

        /// <summary>
        /// Rebuilt from m_properties after deserialization; the two must be kept in sync by every
        /// mutator.
        /// </summary>
        private Dictionary<string, IGraphProperty> m_nameToProperty = new Dictionary<string, IGraphProperty>();
        #endregion

        #region Properties

        // Create a key-value pair of a string and a serializable IGraphProperty value.
        public IGraphProperty this[string name]
        {
            // Throws KeyNotFoundException for an unknown name; use TryGetProperty when the name
            // may be absent.
            get { return m_nameToProperty[name]; }
            set
            {
                if (HasProperty(name) == false)
                {
                    // For an existing name, the list entry is replaced along with the dictionary
                    // entry, so the two stay in sync.
                    m_properties.Add(new Property(name, value));
                }
                else
                {
                    m_properties[m_properties.FindIndex((p) => p.Name == name)] = new Property(name, value);
                }

                m_nameToProperty[name] = value;
            }
        }
        #endregion

        #region Public Methods
        public bool HasProperty(string name)
        {
            return m_nameToProperty.ContainsKey(name);
        }

        public void SetValue(Property property)
        {
            //If we have this property, overwrite it's value with the new property
            if (m_nameToProperty.TryGetValue(property.Name, out var oldProperty))
            {
                // Copies the value into the existing property instance instead of replacing it, so
                // nodes already bound to that instance see the change. An unknown name is ignored
                // silently.
                oldProperty.Value = property.Value.Value;
            }
        }

        public void SetValue<T>(string name, T value)
        {
            if (m_nameToProperty.TryGetValue(name, out var oldProperty))
            {
                ((GraphProperty<T>)oldProperty).Value = value;
            }
        }

        public bool TryGetProperty(string name, out IGraphProperty property)
        {
            return m_nameToProperty.TryGetValue(name, out property);
        }

        public bool TryGetName(IGraphProperty property, out string name)
        {
            foreach (var prop in m_properties)
            {
                // Compares by reference, so only the exact instance held in the list matches.
                if (prop.Value != null && prop.Value == property)
                {
                    name = prop.Name;
                    return true;
                }
            }

            // A sentinel rather than null; check the return value rather than the name.
            name = "NotFound";
            return false;
        }
        #endregion

        #region ISerializationCallbackReceiver implementation

        //The property list is serialized and converted into a dictionary after deserialization.

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            if (m_properties == null)
            {
                m_properties = new List<Property>();
            }
            // Rebuilt from scratch, so entries added to the dictionary only through this class are
            // never lost, since every mutator also updates the list.
            m_nameToProperty = new Dictionary<string, IGraphProperty>();

            //Find any duplicate entries and remove thme from serialized data.
            List<Property> duplicates = new List<Property>();
            foreach (var property in m_properties)
            {
                // The first entry of a name wins and later ones are dropped.
                if (m_nameToProperty.ContainsKey(property.Name))
                {
                    duplicates.Add(property);
                }
                else
                {
                    m_nameToProperty.Add(property.Name, property.Value);
                }
            }

            //Remove the duplicates. This should never occur outside of
            //user modifying the serialized file, or an error in the serializer.
            foreach (var removedProperty in duplicates)
            {
                // Remove on a struct uses value equality, so it drops the first list entry equal
                // to the duplicate, which shares its name and value.
                m_properties.Remove(removedProperty);
            }
        }
        #endregion

        #region IEnumerable implementation
        public IEnumerator<Property> GetEnumerator()
        {
            // Yields the serialized list in insertion order, including entries whose Value is
            // null.
            for (int i = 0; i < m_properties.Count; i++)
            {
                yield return m_properties[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        public void Rename(string name, string newName)
        {
            // An unknown name gives index -1, and the indexer then throws
            // ArgumentOutOfRangeException.
            int index = m_properties.FindIndex((p) => p.Name == name);
            // Property is a struct, so the copy must be written back to the list for the rename to
            // stick.
            var oldProperty = m_properties[index];
            oldProperty.Name = newName;
            m_properties[index] = oldProperty;

            //Update name in the nameToPropertyDict
            m_nameToProperty.Remove(name);
            // Add throws ArgumentException if newName is already used, after the list has already
            // been changed.
            m_nameToProperty.Add(newName, oldProperty.Value);
        }

        public void Remove(string name)
        {
            m_nameToProperty.Remove(name);
            // Removes every list entry with that name, duplicates included.
            m_properties.RemoveAll((p) => p.Name == name);
        }

        /// <summary>
        /// Get all the properties with the specified data type contained in this blackboard.
        /// </summary>
        public List<Property> GetAllForType<T>()
        {
            // Throws NullReferenceException on an entry with a null Value; run Sanitize first. The
            // match is exact, so subtypes and base types are excluded.
            return m_properties.FindAll((p) => p.Value.VariableType == typeof(T));
        }

        /// <summary>
        /// Get all the properties with the specified data type contained in this blackboard.
        /// </summary>
        public List<Property> GetAllForType(Type type)
        {
            return m_properties.FindAll((p) => p.Value.VariableType == type);
        }

        /// <summary>
        /// Removes all the null reference properties, which are properties that had their type removed.
        /// </summary>
        public void Sanitize()
        {
            // Names are collected first because Remove changes m_properties, and changing it while
            // enumerating it throws.
            List<string> namesToRemove = new List<string>();
            foreach (var property in m_properties)
            {
                if (property.Value == null)
                {
                    namesToRemove.Add(property.Name);
                }
            }

            foreach (var nameToRemove in namesToRemove)
            {
                Remove(nameToRemove);
            }
        }
    }
}
