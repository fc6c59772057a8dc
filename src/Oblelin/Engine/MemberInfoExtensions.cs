/*
 * Maps a reflected member to the type it carries: the handler type for events, the field type, the
 * return type for methods, and the property type.
 */
using System;
using System.Reflection;

namespace Oblelin.Engine
{
    public static class MemberInfoExtensions
    {
        public static Type GetUnderlyingType(this MemberInfo member)
        {
            switch (member.MemberType)
            {
                case MemberTypes.Event:
                    return ((EventInfo)member).EventHandlerType;
                case MemberTypes.Field:
                    return ((FieldInfo)member).FieldType;
                // For a void method, the result is typeof(void).
                case MemberTypes.Method:
                    return ((MethodInfo)member).ReturnType;
                case MemberTypes.Property:
                    return ((PropertyInfo)member).PropertyType;
                // Any other member kind, such as a constructor or nested type, throws
                // ArgumentException.
                default:
                    throw new ArgumentException
                    (
                    "Input MemberInfo must be if type EventInfo, " +
                    "FieldInfo, MethodInfo, or PropertyInfo"
                    );
            }
        }
    }
}
