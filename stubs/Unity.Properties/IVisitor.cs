// Stand-in for Unity.Properties.IVisitor: what a property bag calls back while it is walked.
namespace Unity.Properties
{
    public interface IVisitor
    {
        void VisitContainer<TContainer>(ContainerPropertyBag<TContainer> bag, ref TContainer container);
        void VisitProperty<TContainer, TValue>(Property<TContainer, TValue> property, ref TContainer container);
        void VisitCollection<TCollection, TElement>(CollectionPropertyBag<TCollection, TElement> bag, ref TCollection collection)
            where TCollection : System.Collections.Generic.IEnumerable<TElement>;
        void VisitDictionary<TDictionary, TKey, TValue>(DictionaryPropertyBag<TDictionary, TKey, TValue> bag, ref TDictionary dictionary)
            where TDictionary : System.Collections.Generic.IDictionary<TKey, TValue>;
    }
}
