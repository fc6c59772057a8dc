// Stand-in for Unity.Properties.PropertyBag<TContainer>: the bag that describes one container type.
namespace Unity.Properties
{
    public abstract class PropertyBag<TContainer> : IPropertyBag
    {
        internal virtual bool IsContainer => false;

        bool IPropertyBag.IsContainer => IsContainer;

        internal abstract void Accept(IVisitor visitor, ref TContainer container);

        void IPropertyBag.Accept(IVisitor visitor, ref object container)
        {
            var typed = (TContainer)container;
            Accept(visitor, ref typed);
            container = typed;
        }
    }
}
