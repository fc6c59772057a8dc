using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Engine.GeneralECS.Runtime.Common
{
    /// <summary>
    /// The config an entity was made from. Equality is by config only, so a query filter built
    /// from the config alone matches entities of any config version.
    /// </summary>
    public struct ConfigComponent : ISharedComponentData, IEquatable<ConfigComponent>
    {
        public EntityConfig Value;
        public int Version;

        public bool Equals(ConfigComponent other)
        {
            return ReferenceEquals(Value, other.Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ConfigComponent other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Value is null ? 0 : Value.GetHashCode();
        }

        public static explicit operator EntityConfig(ConfigComponent component)
        {
            return component.Value;
        }
    }
}
