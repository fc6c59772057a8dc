// Stand-in for Unity.Entities.ComponentType: a component type with the access a query or system asks for.
using System;

namespace Unity.Entities
{
    public struct ComponentType : IEquatable<ComponentType>
    {
        public enum AccessMode
        {
            ReadWrite,
            ReadOnly,
            Exclude
        }

        public int TypeIndex;
        public AccessMode AccessModeType;

        public ComponentType(Type type, AccessMode accessModeType = AccessMode.ReadWrite)
        {
            TypeIndex = TypeManager.GetTypeIndex(type);
            AccessModeType = accessModeType;
        }

        public static ComponentType ReadWrite<T>()
        {
            return FromTypeIndex(TypeManager.GetTypeIndex<T>());
        }

        public static ComponentType ReadWrite(Type type)
        {
            return new ComponentType(type);
        }

        public static ComponentType ReadOnly<T>()
        {
            return new ComponentType { TypeIndex = TypeManager.GetTypeIndex<T>(), AccessModeType = AccessMode.ReadOnly };
        }

        public static ComponentType ReadOnly(Type type)
        {
            return new ComponentType(type, AccessMode.ReadOnly);
        }

        public static ComponentType Exclude<T>()
        {
            return new ComponentType { TypeIndex = TypeManager.GetTypeIndex<T>(), AccessModeType = AccessMode.Exclude };
        }

        public static ComponentType Exclude(Type type)
        {
            return new ComponentType(type, AccessMode.Exclude);
        }

        public static ComponentType FromTypeIndex(int typeIndex)
        {
            return new ComponentType { TypeIndex = typeIndex, AccessModeType = AccessMode.ReadWrite };
        }

        public static implicit operator ComponentType(Type type)
        {
            return new ComponentType(type);
        }

        public Type GetManagedType()
        {
            return TypeManager.GetType(TypeIndex);
        }

        public bool IsBuffer => TypeManager.GetInfo(TypeIndex).Kind == TypeManager.Kind.Buffer;

        public bool IsSharedComponent => TypeManager.GetInfo(TypeIndex).Kind == TypeManager.Kind.Shared;

        public bool IsManagedComponent => TypeManager.GetInfo(TypeIndex).Kind == TypeManager.Kind.Managed;

        public bool IsZeroSized => TypeManager.GetInfo(TypeIndex).IsZeroSized;

        public bool IsSystemStateComponent => TypeManager.GetInfo(TypeIndex).IsSystemState;

        public bool Equals(ComponentType other)
        {
            return TypeIndex == other.TypeIndex && AccessModeType == other.AccessModeType;
        }

        public override bool Equals(object obj)
        {
            return obj is ComponentType other && Equals(other);
        }

        public override int GetHashCode()
        {
            return TypeIndex * 5 + (int)AccessModeType;
        }

        public static bool operator ==(ComponentType a, ComponentType b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(ComponentType a, ComponentType b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            var type = GetManagedType();
            var name = type == null ? "None" : type.Name;
            return AccessModeType == AccessMode.ReadWrite ? name : $"{name} [{AccessModeType}]";
        }
    }
}
