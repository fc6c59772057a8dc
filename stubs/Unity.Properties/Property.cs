// Stand-in for Unity.Properties.Property<TContainer, TValue>: a named, typed value of a container.
using System;
using System.Collections.Generic;

namespace Unity.Properties
{
    public abstract class Property<TContainer, TValue> : IProperty<TContainer>
    {
        private List<Attribute> m_Attributes;

        public abstract string Name { get; }

        public abstract bool IsReadOnly { get; }

        public abstract TValue GetValue(ref TContainer container);

        public abstract void SetValue(ref TContainer container, TValue value);

        protected void AddAttributes(IEnumerable<Attribute> attributes)
        {
            (m_Attributes ??= new List<Attribute>()).AddRange(attributes);
        }

        public IEnumerable<Attribute> GetAttributes()
        {
            return m_Attributes ?? (IEnumerable<Attribute>)Array.Empty<Attribute>();
        }

        public bool HasAttribute<TAttribute>() where TAttribute : Attribute
        {
            return m_Attributes != null && m_Attributes.Exists(a => a is TAttribute);
        }

        public void Accept(IVisitor visitor, ref TContainer container)
        {
            visitor.VisitProperty(this, ref container);
        }
    }
}
