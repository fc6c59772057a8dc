using System;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// Holds a key-value pair of a property, which is essentially a pair of a name and a serializable graph property value.
    /// </summary>
    [Serializable]
    public struct Property
    {
        public string Name;
        [OdinSerializeAttribute]
        public IGraphProperty Value;


        /// <summary>
        /// Create a new instance of a property.
        /// </summary>
        /// <param name="name">The name of the resulting property.</param>
        /// <param name="value">The value of the resulting property.</param>
        public Property(string name, IGraphProperty value)
        {
            // Value may be null; Blackboard.Sanitize removes such entries.
            Name = name;
            Value = value;
        }


        /// <summary>
        /// Create a new instance of a property.
        /// </summary>
        /// <typeparam name="T">The type of value that will be held by the property.
        /// This type determines the property's variable type.</typeparam>
        /// <param name="name">The name of the resulting property.</param>
        /// <param name="value">The value of the resulting property.</param>
        public static Property Create<T>(string name, T value)
        {
            // VariableType comes from T as the compiler sees it, so Create<object> gives an
            // object-typed property even when the value is a string.
            return new Property(name, new GraphProperty<T>(value));
        }
    }
}
