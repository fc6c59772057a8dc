// Stand-in for Unity.Properties' list, set and array bags: a container whose values are its elements.
using System;
using System.Collections.Generic;

namespace Unity.Properties
{
    public class CollectionPropertyBag<TCollection, TElement> : PropertyBag<TCollection>
        where TCollection : IEnumerable<TElement>
    {
        internal override void Accept(IVisitor visitor, ref TCollection collection)
        {
            visitor.VisitCollection(this, ref collection);
        }

        internal TCollection Build(TCollection existing, List<TElement> elements)
        {
            if (typeof(TCollection).IsArray)
            {
                return (TCollection)(object)elements.ToArray();
            }
            var target = existing is ICollection<TElement> collection && !collection.IsReadOnly ? collection : Create();
            target.Clear();
            foreach (var element in elements)
            {
                target.Add(element);
            }
            return (TCollection)target;
        }

        private static ICollection<TElement> Create()
        {
            var type = typeof(TCollection);
            if (type.IsInterface)
            {
                type = type.IsAssignableFrom(typeof(List<TElement>)) ? typeof(List<TElement>) : typeof(HashSet<TElement>);
            }
            return (ICollection<TElement>)Activator.CreateInstance(type);
        }
    }
}
