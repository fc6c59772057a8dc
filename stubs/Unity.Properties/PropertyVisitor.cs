// Stand-in for Unity.Properties.PropertyVisitor: the base of the visitors that walk property bags.
using System.Collections.Generic;

namespace Unity.Properties
{
    public abstract class PropertyVisitor : IVisitor
    {
        public virtual void VisitContainer<TContainer>(ContainerPropertyBag<TContainer> bag, ref TContainer container)
        {
            foreach (var property in bag.Properties)
            {
                property.Accept(this, ref container);
            }
        }

        public abstract void VisitProperty<TContainer, TValue>(Property<TContainer, TValue> property, ref TContainer container);

        public abstract void VisitCollection<TCollection, TElement>(CollectionPropertyBag<TCollection, TElement> bag, ref TCollection collection)
            where TCollection : IEnumerable<TElement>;

        public abstract void VisitDictionary<TDictionary, TKey, TValue>(DictionaryPropertyBag<TDictionary, TKey, TValue> bag, ref TDictionary dictionary)
            where TDictionary : IDictionary<TKey, TValue>;
    }
}
