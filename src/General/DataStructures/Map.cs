/*
 * Map keeps one static dictionary per combination of type arguments, shared by every caller in the
 * program, and exposes it only through static methods; MapColliderTo uses the same dictionary as
 * Map<Collider, T>. MapNullable wraps a value with its hash code and counts as null while Map<int,
 * T> has no entry under that hash, so IsNull returns false only after something adds an entry
 * under the value's hash.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace General.DataStructures
{
    public class Map<T, W>
    {
        private static IDictionary<T, W> m_dictionary = new Dictionary<T, W>();
        
        protected Map()
        {
            
        }

        public static W Get(T key)
        {
            // Throws KeyNotFoundException for a missing key; TryGetValue avoids that.
            return m_dictionary[key];
        }

        public static bool TryGetValue(T key, out W value)
        {
            return m_dictionary.TryGetValue(key, out value);
        }

        public static void Set(T key, W value)
        {
            m_dictionary[key] = value;
        }

        public static void Add(T key, W value)
        {
            // Unlike Set, throws on a duplicate key instead of overwriting.
            m_dictionary.Add(key, value);
        }

        public static void Remove(T key)
        {
            m_dictionary.Remove(key);
        }
        
        public static bool Contains(T key)
        {
            return m_dictionary.ContainsKey(key);
        }

        public static bool NotContains(T key)
        {
            return !Contains(key);
        }
    }

    // ReSharper disable once InconsistentNaming
    public class MapColliderTo<T> : Map<Collider, T>
    {
        
    }

    public struct MapNullable<T> : IEquatable<MapNullable<T>>
    {
        private readonly int m_hash;
        public T Value { get; }
        
        public MapNullable(T value)
        {
            Value = value;
            // The hash is fixed at construction; for a reference type, a null value throws here.
            m_hash = value.GetHashCode();
        }

        public bool IsNull()
        {
            return Map<int, T>.NotContains(m_hash);
        }

        public static bool operator ==(MapNullable<T> a, MapNullable<T> b)
        {
            // Compares hashes only, so two different values with equal hash codes count as equal.
            return a.m_hash == b.m_hash;
        }

        public static bool operator !=(MapNullable<T> a, MapNullable<T> b)
        {
            return !(a == b);
        }

        public bool Equals(MapNullable<T> other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is MapNullable<T> mapNullable && Equals(mapNullable);
        }
        
        public override int GetHashCode()
        {
            return m_hash;
        }
    }
}
