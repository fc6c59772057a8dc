// Stand-in for Unity.Properties.ContainerPropertyBag<TContainer>: a bag holding a list of named properties.
using System.Collections.Generic;

namespace Unity.Properties
{
    public abstract class ContainerPropertyBag<TContainer> : PropertyBag<TContainer>
    {
        internal readonly List<IProperty<TContainer>> Properties = new List<IProperty<TContainer>>();

        internal override bool IsContainer => true;

        /// <summary>
        /// Only appends; Unity's bag also indexes properties by name.
        /// </summary>
        protected void AddProperty<TValue>(Property<TContainer, TValue> property)
        {
            Properties.Add(property);
        }

        internal override void Accept(IVisitor visitor, ref TContainer container)
        {
            visitor.VisitContainer(this, ref container);
        }
    }
}
