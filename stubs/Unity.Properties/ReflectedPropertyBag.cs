// Stand-in for the bag Unity.Properties builds by reflection for a type that has no registered bag.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Unity.Properties
{
    internal sealed class ReflectedPropertyBag<TContainer> : ContainerPropertyBag<TContainer>
    {
        private const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public ReflectedPropertyBag()
        {
            var hierarchy = new Stack<Type>();
            for (var type = typeof(TContainer); type != null && type != typeof(object) && type != typeof(ValueType); type = type.BaseType)
            {
                hierarchy.Push(type);
            }
            foreach (var type in hierarchy)
            {
                foreach (var field in type.GetFields(MEMBERS))
                {
                    if (IsSerialized(field))
                    {
                        Add(field, field.FieldType);
                    }
                }
                foreach (var property in type.GetProperties(MEMBERS))
                {
                    if (property.IsDefined(typeof(CreatePropertyAttribute)) && property.CanRead && property.GetIndexParameters().Length == 0)
                    {
                        Add(property, property.PropertyType);
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsNotSerialized || field.FieldType.IsPointer || field.IsDefined(typeof(DontCreatePropertyAttribute)))
            {
                return false;
            }
            if (field.IsPublic || field.IsDefined(typeof(CreatePropertyAttribute)))
            {
                return true;
            }
            foreach (var attribute in field.GetCustomAttributes())
            {
                if (attribute.GetType().FullName is "UnityEngine.SerializeField" or "UnityEngine.SerializeReference")
                {
                    return true;
                }
            }
            return false;
        }

        private void Add(MemberInfo member, Type valueType)
        {
            var type = typeof(ReflectedMemberProperty<,>).MakeGenericType(typeof(TContainer), valueType);
            Properties.Add((IProperty<TContainer>)Activator.CreateInstance(type, member, member.Name));
        }
    }
}
