using System;
using System.Collections.Generic;
using System.Reflection;

namespace Oblelin.Engine
{
    public static class AttributeHelper
    {
        /// <summary>
        /// Returns a list of all classes of that type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="notAbstract">If this is true, abstract classes will be omitted.</param>
        /// <returns></returns>
        public static List<Type> GetClassesAssignableFromType<T>(bool notAbstract = true) where T : class
        {
            List<Type> result = new List<Type>();
            // Assemblies are read from AssemblyCache, so the search covers only what that cache
            // holds.
            foreach (Assembly assemblyItr in AssemblyCache.Assemblies)
            {
                foreach (Type typeItr in assemblyItr.GetTypes())
                {
                    // Includes T itself and interfaces deriving from it; with notAbstract false,
                    // interfaces and abstract classes are kept too.
                    if (typeof(T).IsAssignableFrom(typeItr))
                    {
                        // Interfaces count as abstract, so the default also drops them.
                        if (notAbstract && typeItr.IsAbstract)
                            continue;

                        result.Add(typeItr);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns fields from type with an attribute
        /// </summary>
        /// <param name="type"></param>
        /// <param name="attributeType"></param>
        /// <param name="includeBaseClass"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static List<FieldInfo> GetFieldsWithAttribute(Type type, Type attributeType, bool includeBaseClass, BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
        {
            // When base classes are included, only fields declared at this level are read, so
            // base fields are reached through the recursion below.
            List<FieldInfo> fieldsInfo = new List<FieldInfo>(type.GetFields(includeBaseClass ? flags | BindingFlags.DeclaredOnly : flags));
            fieldsInfo.RemoveAll((field) =>
            {
                return field.GetCustomAttribute(attributeType) == null;
            });

            // Recursion stops at the direct child of object; a type whose base is null (an
            // interface or object itself) passes a null type to the next call.
            if (includeBaseClass && type.BaseType != typeof(object))
            {
                fieldsInfo.AddRange(GetFieldsWithAttribute(type.BaseType, attributeType, includeBaseClass, flags));
            }

            return fieldsInfo;
        }
    }
}
