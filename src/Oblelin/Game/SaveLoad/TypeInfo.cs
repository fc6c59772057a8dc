/*
 * Caches reflection facts about T in static properties. The static constructor computes them once
 * per closed type, so serializers can branch on them without repeating the reflection. For
 * Dictionary/IDictionary and List/IList types it also records the generic arguments and prepares a
 * lazily created adapter that serializes the collection entry by entry.
 */
using System;
using System.Collections.Generic;

namespace Oblelin.Game.SaveLoad
{
    internal struct TypeInfo<T>
    {
        public static bool IsPrimitive { get; }

        public static bool IsString { get; }

        public static bool IsAbstract { get; }

        public static bool IsInteraface { get; }

        public static bool IsGeneric { get; }

        public static string AssemblyQualifiedName { get; }

        public static bool IsValueType { get; }

        public static bool IsBuiltInType { get; }

        public static bool IsSavable { get; }

        public static bool IsDictionary { get; }
        public static bool IsIDictionary { get; }
        public static (Type Key, Type Value) KeyValuePairType { get; }
        public static bool IsKeySavable { get; }
        public static bool IsValueSavable { get; }
        public static bool IsElementSavable { get; }
        public static Lazy<IExternalSerializer> DictionaryAdapter { get; }
        public static Lazy<IExternalSerializer> ListAdapter { get; }

        public static bool IsList { get; }
        public static bool IsIList { get; }
        public static Type ElementType { get; }

        static TypeInfo()
        {
            IsPrimitive = typeof(T).IsPrimitive;
            IsString = typeof(T) == typeof(string);
            IsAbstract = typeof(T).IsAbstract;
            IsInteraface = typeof(T).IsInterface;
            IsGeneric = typeof(T).IsGenericType;
            AssemblyQualifiedName = typeof(T).AssemblyQualifiedName;
            IsValueType = typeof(T).IsValueType;
            // True for types whose module reports the core library's scope name
            // "CommonLanguageRuntimeLibrary", so types such as int or string count as built in.
            IsBuiltInType = typeof(T).Module.ScopeName == "CommonLanguageRuntimeLibrary";
            IsSavable = typeof(ISavable).IsAssignableFrom(typeof(T));
            // Only the exact generic definitions match. A class deriving from Dictionary<,>, or
            // any other IDictionary<,> implementation, gives false for both flags, and the list
            // checks behave the same way.
            IsDictionary = (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Dictionary<,>));
            IsIDictionary = (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(IDictionary<,>));
            IsList = (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(List<>));
            IsIList = (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(IList<>));
            if (IsDictionary || IsIDictionary)
            {
                KeyValuePairType = (typeof(T).GetGenericArguments()[0], typeof(T).GetGenericArguments()[1]);
                IsKeySavable = typeof(ISavable).IsAssignableFrom(KeyValuePairType.Key);
                IsValueSavable = typeof(ISavable).IsAssignableFrom(KeyValuePairType.Value);
                // Lazy creates the adapter on the first access to Value and returns that same
                // instance afterwards, so every use of TypeInfo<T> shares one adapter. For types
                // that are not dictionaries this property stays null, and ListAdapter likewise for
                // non-lists.
                DictionaryAdapter = new Lazy<IExternalSerializer>(new Func<IExternalSerializer>(CreateDictionaryAdapter));
            }
            if (IsIList || IsList)
            {
                ElementType = typeof(T).GetGenericArguments()[0];
                IsElementSavable = typeof(ISavable).IsAssignableFrom(ElementType);
                ListAdapter = new Lazy<IExternalSerializer>(new Func<IExternalSerializer>(CreateListAdapter));
            }
        }

        /// <summary>
        /// False when value equals default(T): null for reference types, 0 for numbers and false
        /// for bool. For int, HasValue(0) is false while HasValue(1) is true.
        /// </summary>
        public static bool HasValue(T value)
        {
            return !EqualityComparer<T>.Default.Equals(default(T), value);
        }
        /// <summary>
        /// Builds the closed adapter from the recorded generic arguments. For example,
        /// Dictionary&lt;string, int&gt; gives DictionarySerializer&lt;string, int&gt;, which is
        /// boxed as IExternalSerializer because that type is a struct.
        /// </summary>
        private static IExternalSerializer CreateDictionaryAdapter()
        {
            var pair = KeyValuePairType;
            var keyType = pair.Key;
            var valType = pair.Value;
            return (IExternalSerializer)Activator.CreateInstance(typeof(DictionarySerializer<,>).MakeGenericType(keyType, valType));
        }

        private static IExternalSerializer CreateListAdapter()
        {
            var elemType = ElementType;
            return (IExternalSerializer)Activator.CreateInstance(typeof(ListSerializer<>).MakeGenericType(elemType));
        }
    }
}
