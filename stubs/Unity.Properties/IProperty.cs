// Stand-in for Unity.Properties.IProperty<TContainer>: a property seen without its value type.
using System;
using System.Collections.Generic;

namespace Unity.Properties
{
    public interface IProperty<TContainer>
    {
        string Name { get; }
        bool IsReadOnly { get; }
        IEnumerable<Attribute> GetAttributes();
        void Accept(IVisitor visitor, ref TContainer container);
    }
}
