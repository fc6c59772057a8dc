using System;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// Concrete implementation of the graph property interface.
    /// </summary>
    [Serializable]
    public class GraphProperty<T> : IGraphProperty
    {
        //Getting a value from a property should always be done through this method. This way
        //nodes can reattach themselves to the graph property when they are no longer just passing floats but 
        //rather computational nodes. 
        public event Action onGetValue;

        /// <summary>
        /// Not serialized itself; the Value property carries the Odin attribute.
        /// </summary>
        T m_value;


        /// <summary>
        /// Create an empty graph value - used by Odin serialization.
        /// </summary>
        public GraphProperty() { }


        /// <summary>
        /// Create a new graph property value.
        /// </summary>
        /// <param name="value">The default value to use.</param>
        public GraphProperty(T value)
        {
            Value = value;
        }


        /// <summary>
        /// The variable value.
        /// </summary>
        [OdinSerializeAttribute]
        public T Value
        {
            get
            {
                // Lets a bound property node recompute m_value before it is returned, so a read
                // may run node code.
                onGetValue?.Invoke();
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }

        public Type VariableType => typeof(T);

        object IGraphProperty.Value
        {
            get { return Value; }
            // Throws InvalidCastException for a mismatched type; null throws for a value-type T.
            set { Value = (T)value; }
        }

        //Quick convenice method to avoid all the boilerplate.
        public static implicit operator GraphProperty<T>(T obj)
        {
            // Lets a plain T be assigned where a GraphProperty<T> is expected, for example in
            // Property.Create, producing a new unbound instance each time.
            return new GraphProperty<T>() { Value = obj };
        }
    }
}
