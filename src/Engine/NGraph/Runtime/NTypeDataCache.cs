/*
 * Finds classes marked with NSubjectAttribute in the assembly that declares this struct. It
 * collects their NMethodAttribute and NPropertyAttribute members by walking each class up its
 * chain of base types. NTypeInfo, NTypeMethodInfo and NTypePropertyInfo save only name strings.
 * After deserialization they resolve them through GetType, GetMethod and GetProperty, which look
 * members up by the same ToString text the wrappers saved. The Get*Types methods gather the sets
 * of types used by subject members. All state is static.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Sirenix.OdinInspector;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    public struct NTypeDataCache
    {
        /// <summary>
        /// Finds public and non-public, instance and static members, so private tagged methods
        /// count too. On a derived type, reflection still skips private members declared in a base
        /// class; those appear only when the walk reaches that base type itself.
        /// </summary>
        private const BindingFlags BINDING_FLAGS = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
        
        /// <summary>
        /// Each walk stops on reaching any of these roots, so members of object, ValueType and the
        /// Unity base classes are never scanned.
        /// </summary>
        private static readonly Type OBJECT         = typeof(object);
        private static readonly Type SYSOBJECT      = typeof(object);
        private static readonly Type VALUE          = typeof(ValueType);
        private static readonly Type MONO           = typeof(MonoBehaviour);
        private static readonly Type UOBJECT        = typeof(UnityEngine.Object);
        private static readonly Type SOBJECT        = typeof(ScriptableObject);
        private static readonly Type BOOL           = typeof(bool);
        private static readonly Type VOID           = typeof(void);
        /// <summary>
        /// Used only to find the assembly that GetSubjectTypes scans.
        /// </summary>
        private static readonly Type CHECK          = typeof(NTypeDataCache);
        private static readonly Type ENUM           = typeof(Enum);
        /// <summary>
        /// A single MD5 instance is shared by every GenerateHash call.
        /// </summary>
        private static readonly MD5  Md5            = MD5.Create();
        
        private static Dictionary<Type, System.Collections.IEnumerable> m_supportedMethods = new Dictionary<Type, System.Collections.IEnumerable>();
        private static ValueDropdownList<NTypeInfo> m_supportedTypes;
        
        /// <summary>
        /// Keyed by Animator.StringToHash of the type name, not by the name string itself.
        /// </summary>
        private static Dictionary<int, Type> m_typesCache = new Dictionary<int, Type>();
        
        private static Dictionary<Type, Dictionary<string, MethodInfo>> m_methodsCache = new  Dictionary<Type, Dictionary<string, MethodInfo>>();
       
        
        /// <summary>
        /// For each type, maps the ToString text of each tagged, readable property to its
        /// PropertyInfo. GetProperties fills it and GetProperty reads it.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, PropertyInfo>> m_propertiesCache = new  Dictionary<Type, Dictionary<string, PropertyInfo>>();
        
        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and reads the first 8 of the 16 digest bytes as a long,
        /// in the machine's byte order. The subject walks use it only to spot a repeated name or
        /// signature within one walk.
        /// </summary>
        public static long GenerateHash(string str)
        {
            var hashBytes = Md5.ComputeHash(Encoding.UTF8.GetBytes(str));

            return BitConverter.ToInt64(hashBytes, 0);
        }
        
        /// <summary>
        /// Type.GetType with a name that has no assembly part searches only the calling assembly,
        /// here this one, and the core library. A null result is stored too, so a name that fails
        /// once keeps returning null without another lookup.
        /// </summary>
        public static Type GetType(string name)
        {
            var hash = Animator.StringToHash(name);
            if (m_typesCache.ContainsKey(hash))
            {
                return m_typesCache[hash];
            }
            
            var type = Type.GetType(name);
            m_typesCache[hash] = type;
            
            return type;
        }
        
        /// <summary>
        /// The name must be the PropertyInfo.ToString text, as NTypePropertyInfo saves it. A name
        /// that is missing throws KeyNotFoundException from the indexer.
        /// </summary>
        public static PropertyInfo GetProperty(Type type, string name)
        {
            var properties = GetProperties(type);

            return properties[name];
        }
        
        /// <summary>
        /// The name must be the MethodInfo.ToString signature, as NTypeMethodInfo saves it. Only
        /// methods that pass GetMethods' return-type filter can be found; any other name throws
        /// KeyNotFoundException.
        /// </summary>
        public static MethodInfo GetMethod(Type type, string name)
        {
            var methods = GetMethods(type);

            return methods[name];
        }
        
        private static Dictionary<string, PropertyInfo> GetProperties(Type type)
        {
            if (m_propertiesCache.ContainsKey(type))
            {
                return m_propertiesCache[type];
            }
            
            // The new dictionary is put in the cache before it is filled, and the same instance is
            // returned, so later calls share it.
            var properties = new Dictionary<string, PropertyInfo>();
            m_propertiesCache[type] = properties;
            
            // Walks from the given type up through its base types until it hits null or one of the
            // root types above.
            while (type != null && type != OBJECT && type != MONO && type != UOBJECT && type != SOBJECT && type != SYSOBJECT && type != VALUE)
            {
                var subject = type.GetCustomAttribute(typeof(NSubjectAttribute), true);
                // A type without NSubjectAttribute ends the walk, so an unmarked base type cuts
                // off every ancestor above it, even a marked one.
                if (subject == null) { break; }

                var attr = type.GetCustomAttribute(typeof(NSubjectAttribute));
                if (attr != null)
                {
                    var taskProperties = type.GetProperties(BINDING_FLAGS);

                    foreach (var taskProperty in taskProperties)
                    {
                        var attrProperty = taskProperty.GetCustomAttribute<NPropertyAttribute>();
                        if (attrProperty == null)
                            continue;

                        //if we can READ the property
                        if (!taskProperty.CanRead)
                        {
                            // Write-only properties are logged to the Unity console and left out,
                            // so GetProperty can never return them.
                            Debug.Log(string.Format("<color=white>[NPropertyAttribute] {0} CAN'T READ (NO GETTER) </color>", taskProperty));
                            continue;
                        }
                        // A signature already met on a more-derived type is skipped, so the first
                        // one met wins.
                        if (!properties.ContainsKey(taskProperty.ToString()))
                            properties.Add(taskProperty.ToString(), taskProperty);
                    }

                    type = type.BaseType;
                }
            }

            return properties;
        }

        
        /// <summary>
        /// Builds the name-to-MethodInfo map over the same base-type walk as GetProperties, but it
        /// keeps only tagged methods whose return type the graph accepts.
        /// </summary>
        private static Dictionary<string, MethodInfo> GetMethods(Type type)
        {
            if (m_methodsCache.ContainsKey(type))
            {
                return m_methodsCache[type];
            }
            
            var methods = new Dictionary<string, MethodInfo>();
            m_supportedMethods[type] = methods;
            
            while (type != null && type != OBJECT && type != MONO && type != UOBJECT && type != SOBJECT && type != SYSOBJECT && type != VALUE)
            {
                var subject = type.GetCustomAttribute(typeof(NSubjectAttribute), true);
                if (subject == null) { break; }

                var attr = type.GetCustomAttribute(typeof(NSubjectAttribute));
                
                if (attr != null)
                {
                    var taskMethods = type.GetMethods(BINDING_FLAGS);

                    foreach (var taskMethod in taskMethods)
                    {
                        var attrMethod = taskMethod.GetCustomAttribute<NMethodAttribute>();
                        
                        if (attrMethod == null)
                            continue;
                        
                        var returnType = taskMethod.ReturnType;
                        
                        // IsSubclassOf(Enum) is true for every enum type. A method returning a
                        // custom enum therefore passes, while one returning int or float is logged
                        // and skipped.
                        if (returnType != VOID && returnType != BOOL && !returnType.IsSubclassOf(ENUM))
                        {
                            Debug.Log(string.Format("<color=white>[NMethodAttribute] {0} INCOMPATIBLE RETURN TYPE {1} REQUIRES {2} || {3} || {4} </color>",
                            taskMethod, returnType, BOOL, ENUM, VOID)); 
                            continue;
                        }
                        
                        // Keyed by the full signature text, so overloads of one name stay apart.
                        // GetMethods on a derived type already returns inherited public and
                        // protected methods, and this check drops them when the walk meets them
                        // again on the base type.
                        if (!methods.ContainsKey(taskMethod.ToString()))
                            methods.Add(taskMethod.ToString(), taskMethod);
                    }

                    type = type.BaseType;
                }
            }

            return methods;
        }
        
        /// <summary>
        /// Uses the GetSubjectMethods overload with no return-type filter, so every non-void return
        /// type of a tagged method is included, int among them, unlike in GetMethods.
        /// </summary>
        public static HashSet<Type> GetReturnTypes()
        {
            var output  = new HashSet<Type>();
            var types   = GetSubjectTypes();
            foreach (var type in types)
            {
                var methods = GetSubjectMethods(type);
                foreach (var method in methods)
                {
                    var returnType = method.ReturnType;
                    if (returnType == VOID)
                    {
                        continue;
                    }
                        
                    output.Add(returnType);
                }
            }

            return output;
        }
        
        /// <summary>
        /// Reflects over every type in this struct's assembly on each call, with nothing cached, so
        /// subject classes in other assemblies are never found.
        /// </summary>
        public static List<Type> GetSubjectTypes()
        {
            var output = new List<Type>();

            var allTypes = Assembly.GetAssembly(CHECK).GetTypes();

            foreach (var taskClass in allTypes)
            {
                var subject = taskClass.GetCustomAttribute(typeof(NSubjectAttribute), true);
                if (subject == null) { continue; }

                var attr = taskClass.GetCustomAttribute(typeof(NSubjectAttribute));
                if (attr != null)
                {
                    output.Add(taskClass);
                }
            }

            return output;
        }
        
        /// <summary>
        /// Collects every NMethodAttribute method along the subject base chain, with no return-type
        /// filter, for the type-gathering methods.
        /// </summary>
        private static HashSet<MethodInfo> GetSubjectMethods(Type type)
        {
            var methods     = new HashSet<MethodInfo>();
            var hashForDb   = new HashSet<long>();
            
            while (type != null && type != OBJECT && type != MONO && type != UOBJECT && type != SOBJECT && type != SYSOBJECT && type != VALUE)
            {
                var subject = type.GetCustomAttribute(typeof(NSubjectAttribute), true);
                if (subject == null) { break; }

                var attr = type.GetCustomAttribute(typeof(NSubjectAttribute));
                if (attr != null)
                {
                    var taskMethods = type.GetMethods(BINDING_FLAGS);

                    foreach (var taskMethod in taskMethods)
                    {
                        var attrMethod = taskMethod.GetCustomAttribute<NMethodAttribute>();
                        if (attrMethod == null)
                            continue;

                        // Dedupes by the hashed signature, so the most-derived declaration of a
                        // signature is kept and overloads stay separate.
                        if(!hashForDb.Add(GenerateHash(taskMethod.ToString())))
                            continue;
                        
                        methods.Add(taskMethod);
                    }

                    type = type.BaseType;
                }
            }

            return methods;
        }
        
        /// <summary>
        /// Returns readable tagged properties whose type matches propertyType exactly. Asking for
        /// object does not return a string property, and asking for float skips an int one.
        /// </summary>
        public static HashSet<PropertyInfo> GetSubjectProperties(Type type, Type propertyType)
        {
            var properties  = new HashSet<PropertyInfo>();
            var hashForDb   = new HashSet<long>();
            
            while (type != null && type != OBJECT && type != MONO && type != UOBJECT && type != SOBJECT && type != SYSOBJECT && type != VALUE)
            {
                var subject = type.GetCustomAttribute(typeof(NSubjectAttribute), true);
                if (subject == null) { break; }

                var attr = type.GetCustomAttribute(typeof(NSubjectAttribute));
                if (attr != null)
                {
                    var taskProperties = type.GetProperties(BINDING_FLAGS);

                    foreach (var taskProperty in taskProperties)
                    {
                        var attrProperty = taskProperty.GetCustomAttribute<NPropertyAttribute>();
                        if (attrProperty == null)
                            continue;

                        if (taskProperty.PropertyType != propertyType)
                            continue;

                        if (!taskProperty.CanRead)
                            continue;
                        
                        // Dedupes by name only, not by full signature. A derived property that
                        // hides a base property of the same name is therefore the only one
                        // returned.
                        if(!hashForDb.Add(GenerateHash(taskProperty.Name)))
                            continue;

                        properties.Add(taskProperty);
                    }

                    type = type.BaseType;
                }
            }

            return properties;
        }
        
        /// <summary>
        /// The same walk without the type filter, used by GetPropertyTypes and GetRequiredTypes.
        /// </summary>
        private static HashSet<PropertyInfo> GetSubjectProperties(Type type)
        {
            var properties  = new HashSet<PropertyInfo>();
            var hashForDb   = new HashSet<long>();
            
            while (type != null && type != OBJECT && type != MONO && type != UOBJECT && type != SOBJECT && type != SYSOBJECT && type != VALUE)
            {
                var subject = type.GetCustomAttribute(typeof(NSubjectAttribute), true);
                if (subject == null) { break; }

                var attr = type.GetCustomAttribute(typeof(NSubjectAttribute));
                if (attr != null)
                {
                    var taskProperties = type.GetProperties(BINDING_FLAGS);

                    foreach (var taskProperty in taskProperties)
                    {
                        var attrProperty = taskProperty.GetCustomAttribute<NPropertyAttribute>();
                        if (attrProperty == null)
                            continue;

                        if (!taskProperty.CanRead)
                            continue;
                        
                        if(!hashForDb.Add(GenerateHash(taskProperty.Name)))
                            continue;
                        
                        properties.Add(taskProperty);
                    }

                    type = type.BaseType;
                }
            }

            return properties;
        }
        
        /// <summary>
        /// Unites readable tagged property types with every parameter type of tagged methods, over
        /// all subject classes. Return types are left out, and that is what sets it apart from
        /// GetRequiredTypes.
        /// </summary>
        public static HashSet<Type> GetPropertyTypes()
        {
            var output      = new HashSet<Type>();
            
            var types = GetSubjectTypes();

            foreach (var type in types)
            {
                var properties  = GetSubjectProperties(type);
                var methods     = GetSubjectMethods(type);

                foreach (var property in properties)
                {
                    output.Add(property.PropertyType);
                }
                
                foreach (var method in methods)
                {
                    var parameters = method.GetParameters();
                    foreach (var parameter in parameters)
                    {
                        output.Add(parameter.ParameterType);
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Matches the return type exactly, so asking for bool skips a method returning an enum or
        /// object. Deduping by signature keeps the most-derived declaration.
        /// </summary>
        public static HashSet<MethodInfo> GetSubjectMethods(Type type, Type returnType)
        {
            var methods     = new HashSet<MethodInfo>();
            var hashForDb   = new HashSet<long>();
            
            while (type != null && type != OBJECT && type != MONO && type != UOBJECT && type != SOBJECT && type != SYSOBJECT && type != VALUE)
            {
                var subject = type.GetCustomAttribute(typeof(NSubjectAttribute), true);
                if (subject == null) { break; }

                var attr = type.GetCustomAttribute(typeof(NSubjectAttribute));
                if (attr != null)
                {
                    var taskMethods = type.GetMethods(BINDING_FLAGS);

                    foreach (var taskMethod in taskMethods)
                    {
                        var attrMethod = taskMethod.GetCustomAttribute<NMethodAttribute>();
                        if (attrMethod == null)
                            continue;
                        
                        if (taskMethod.ReturnType != returnType)
                            continue;
                        
                        if(!hashForDb.Add(GenerateHash(taskMethod.ToString())))
                            continue;
                        
                        methods.Add(taskMethod);
                    }

                    type = type.BaseType;
                }
            }

            return methods;
        }

        /// <summary>
        /// Gathers property types, parameter types and non-void return types, so the result equals
        /// GetPropertyTypes united with GetReturnTypes.
        /// </summary>
        public static HashSet<Type> GetRequiredTypes()
        {
            var types       = new HashSet<Type>();
            var allTypes    = GetSubjectTypes();
            
            foreach (var tType in allTypes)
            {
                var properties = GetSubjectProperties(tType);

                foreach (var parameter in properties)
                {
                    types.Add(parameter.PropertyType);
                }
                
                var methods = GetSubjectMethods(tType);

                foreach (var method in methods)
                {
                    var parameters = method.GetParameters();

                    foreach (var parameter in parameters)
                    {
                        types.Add(parameter.ParameterType);
                    }

                    if (method.ReturnType != typeof(void))
                    {
                        types.Add(method.ReturnType);
                    }
                }
            }

            return types;
        }
    }
}
