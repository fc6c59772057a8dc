/*
 * Reflection helpers over System.Type: classifying numeric types, making default values, walking
 * base-class chains for generic definitions and scanning AssemblyCache.Assemblies for derived
 * types. They also prettify member names, match enum names and check for a parameterless
 * constructor. The generic-ancestry checks follow BaseType only, so interfaces never count there.
 * Each assembly scan is a full pass over every type of every cached assembly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Oblelin.Engine
{
    public static class TypeExtensions
    {
        /// <summary>
        /// 是否是正整数
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsNaturalNumber(this System.Type type)
        {
            // Returns true only for these six types; short, ushort and char return false.
            return type == typeof(sbyte) || type == typeof(byte) ||  type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong);
        }
        
        public static bool IsRealNumber(this System.Type type)
        {
            // decimal counts as real here.
            return type == typeof(float) || type == typeof(double) || type == typeof(decimal);
        }

        /// <summary>
        /// 获取类型的默认值
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object GetDefault(this System.Type type)
        {
            // Value types give a boxed, zero-filled instance, so typeof(int) gives a boxed 0;
            // every other type gives null.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// 该类型是否是特定泛型类的实例
        ///
        /// 当类型为A : B<C>,测试类型C时,typeof(A).IsGenericInstanceOfDefinition(typeof(B<>))为真
        /// </summary>
        /// <param name="givenType"></param>
        /// <param name="genericTypeDefinition"></param>
        /// <returns></returns>
        public static bool IsGenericInstanceOfDefinition(this System.Type givenType, System.Type genericTypeDefinition)
        {
            // A constructed type such as B<int> as the second argument never matches.
            if (!genericTypeDefinition.IsGenericTypeDefinition)
            {
                return false;
            }

            if (givenType.IsGenericType && givenType.GetGenericTypeDefinition() == genericTypeDefinition)
            {
                return true;
            }

            var parentType = givenType.BaseType;

            if (parentType == null)
            {
                return false;
            }

            // Recurses up BaseType until there is a match or it reaches the root, where BaseType
            // is null.
            return IsGenericInstanceOfDefinition(parentType, genericTypeDefinition);
        }
        
        /// <summary>
        /// The target itself is included because a type is assignable from itself. With notAbstract
        /// set, interfaces are skipped too, because they report IsAbstract.
        /// </summary>
        public static List<Type> GetDerivedClasses(this Type targetType, bool notAbstract = false)
        {
            List<Type> types = new List<Type>();
            var assemblies = AssemblyCache.Assemblies;
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsAbstract && notAbstract)
                        continue;
                    if (targetType.IsAssignableFrom(type))
                    {
                        types.Add(type);
                    }
                }
            }
            return types;
        }
        /// <summary>
        /// 获取带泛型的继承关系类型
        /// </summary>
        /// <param name="baseType"></param>
        /// <param name="notAbstract"></param>
        /// <param name="includeBaseType"></param>
        /// <returns></returns>
        public static List<Type> GetDerivedClassesWithGeneric(this Type baseType, bool notAbstract = false, bool includeBaseType = true)
        {
            List<Type> types = new List<Type>();
            var assemblies = AssemblyCache.Assemblies;
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsAbstract && notAbstract)
                        continue;
                    if(baseType == type && !includeBaseType)
                        continue;

                    // For an open definition such as B<>, IsAssignableFrom alone fails on A :
                    // B<C>, so the base chain is compared by definition instead. A constructed
                    // baseType falls through to IsAssignableFrom.
                    if (baseType.IsGenericType && IsGenericAssignableFrom(baseType, type))
                    {
                        types.Add(type); 
                    }
                    else if (baseType.IsAssignableFrom(type))
                    {
                        types.Add(type);
                    }
                }
            }
            return types;
        }

        /// <summary>
        /// 在泛型参数上判断继承关系
        /// </summary>
        /// <param name="givenType"></param>
        /// <param name="genericType"></param>
        /// <returns></returns>
        public static bool IsGenericAssignableFrom(this System.Type givenType, System.Type genericType)
        {
            // Returns true when givenType equals genericType or one of its base classes, with
            // generic ones compared by their definitions: givenType B<> and genericType A : B<C>
            // gives true. object itself is never compared.
            while (genericType != null && genericType != typeof(object))
            {
                var cur = genericType.IsGenericType ? genericType.GetGenericTypeDefinition() : genericType;
                if (givenType == cur)
                {
                    return true;
                }

                genericType = genericType.BaseType;
            }

            return false;
        }
        
        public static string GetPrettyName(this MemberInfo memberInfo)
        {
            // Removes m_ prefix from field names.
            var sb = new System.Text.StringBuilder(memberInfo.Name.Replace("m_", string.Empty));
            // Replace drops every "m_", not only a leading one: "m_a_m_b" becomes "a_b" and then
            // "A_b".
            sb[0] = char.ToUpper(sb[0]);
            return sb.ToString();
        }
        
        /// <summary>
        /// Checks if an type can be casted to a another set of types.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="types">At least one of these types must be assignable to the type.</param>
        public static bool CanCastTo(this Type type, params Type[] types)
        {
            // An empty list returns false.
            for (var i = 0; i < types.Length; i++)
            {
                if (types[i].IsAssignableFrom(type))
                {
                    return true;
                }
            }

            return false;
        }
        
        public static bool TryParseEnum(this Type enumType, string str, out Enum result)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("enumType argument is not a valid enum type");
            }

            // On failure, result stays at the enum's zero value, which may not match any declared
            // member.
            result = (Enum) GetDefault(enumType);

            var values = Enum.GetValues(enumType);
            var names = Enum.GetNames(enumType);
            for (var i = 0; i < names.Length; i++)
            {
                // The name comparison is exact and case-sensitive, so numeric strings never match.
                // Enum.GetNames and Enum.GetValues share one ordering, so index i pairs a name
                // with its value.
                if (str == names[i])
                {
                    result = (Enum) values.GetValue(i);
                    return true;
                }
            }

            return false;
        }
        
        public static bool HasDefaultConstructor(this Type type)
        {
            // Value types always have an implicit parameterless constructor; for classes,
            // GetConstructor finds only a public one.
            return type.IsValueType || (type.GetConstructor(Type.EmptyTypes) != null);
        }
    }
}
