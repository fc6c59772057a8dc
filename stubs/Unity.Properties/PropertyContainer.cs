// Stand-in for Unity.Properties.PropertyContainer: visits a container through the bag of its actual type.
namespace Unity.Properties
{
    public static class PropertyContainer
    {
        /// <summary>
        /// The parameters argument is unused, and a null container is still visited, where Unity's
        /// Visit throws.
        /// </summary>
        public static void Visit<TContainer>(ref TContainer container, IVisitor visitor, VisitParameters parameters = default)
        {
            var type = container == null ? typeof(TContainer) : container.GetType();
            if (type == typeof(TContainer))
            {
                PropertyBag.GetPropertyBag<TContainer>().Accept(visitor, ref container);
                return;
            }
            object boxed = container;
            PropertyBag.GetPropertyBag(type).Accept(visitor, ref boxed);
            container = (TContainer)boxed;
        }
    }
}
