// Stand-in for Unity.Entities.Entity: an index and a version naming one entity of a world.
using System;

namespace Unity.Entities
{
    public struct Entity : IEquatable<Entity>, IComparable<Entity>
    {
        public int Index;
        public int Version;

        public static Entity Null => default;

        public bool Equals(Entity other)
        {
            return Index == other.Index && Version == other.Version;
        }

        public override bool Equals(object obj)
        {
            return obj is Entity other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Index;
        }

        public int CompareTo(Entity other)
        {
            return Index - other.Index;
        }

        public static bool operator ==(Entity a, Entity b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Entity a, Entity b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            return Equals(Null) ? "Entity.Null" : $"Entity({Index}:{Version})";
        }
    }
}
