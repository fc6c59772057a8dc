// Stand-in for Unity.Properties.PropertyBag: the registry of property bags, built by reflection when none is registered.
using System;
using System.Collections.Generic;

namespace Unity.Properties
{
    public static class PropertyBag
    {
        private static readonly Dictionary<Type, IPropertyBag> s_Bags = new Dictionary<Type, IPropertyBag>();

        public static void Register<TContainer>(PropertyBag<TContainer> propertyBag)
        {
            lock (s_Bags)
            {
                s_Bags[typeof(TContainer)] = propertyBag;
            }
        }

        public static void RegisterList<TContainer, TList, TElement>() where TList : IList<TElement>
        {
            RegisterIfMissing(new CollectionPropertyBag<TList, TElement>());
        }

        public static void RegisterSet<TContainer, TSet, TElement>() where TSet : ISet<TElement>
        {
            RegisterIfMissing(new CollectionPropertyBag<TSet, TElement>());
        }

        public static void RegisterDictionary<TContainer, TDictionary, TKey, TValue>() where TDictionary : IDictionary<TKey, TValue>
        {
            RegisterIfMissing(new DictionaryPropertyBag<TDictionary, TKey, TValue>());
        }

        internal static PropertyBag<TContainer> GetPropertyBag<TContainer>()
        {
            return (PropertyBag<TContainer>)GetPropertyBag(typeof(TContainer));
        }

        internal static IPropertyBag GetPropertyBag(Type type)
        {
            lock (s_Bags)
            {
                if (!s_Bags.TryGetValue(type, out var bag))
                {
                    bag = Create(type);
                    s_Bags.Add(type, bag);
                }
                return bag;
            }
        }

        private static void RegisterIfMissing<TContainer>(PropertyBag<TContainer> propertyBag)
        {
            lock (s_Bags)
            {
                if (!s_Bags.ContainsKey(typeof(TContainer)))
                {
                    s_Bags.Add(typeof(TContainer), propertyBag);
                }
            }
        }

        private static IPropertyBag Create(Type type)
        {
            Type bagType;
            if (type.IsArray)
            {
                bagType = typeof(CollectionPropertyBag<,>).MakeGenericType(type, type.GetElementType());
            }
            else if (FindInterface(type, typeof(IDictionary<,>)) is Type dictionary)
            {
                bagType = typeof(DictionaryPropertyBag<,,>).MakeGenericType(type, dictionary.GenericTypeArguments[0], dictionary.GenericTypeArguments[1]);
            }
            else if ((FindInterface(type, typeof(ICollection<>)) ?? (type.IsInterface ? FindInterface(type, typeof(IEnumerable<>)) : null)) is Type collection)
            {
                bagType = typeof(CollectionPropertyBag<,>).MakeGenericType(type, collection.GenericTypeArguments[0]);
            }
            else
            {
                // Any other type, even int or string, gets a reflected bag here; for int that bag
                // has no properties yet reports IsContainer true, whereas Unity.Properties gives
                // no bag at all for a primitive, enum or string.
                bagType = typeof(ReflectedPropertyBag<>).MakeGenericType(type);
            }
            return (IPropertyBag)Activator.CreateInstance(bagType);
        }

        private static Type FindInterface(Type type, Type definition)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == definition)
            {
                return type;
            }
            return Array.Find(type.GetInterfaces(), i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
        }
    }
}
