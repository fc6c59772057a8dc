// Stand-in for Unity.Properties.ReflectedMemberProperty<TContainer, TValue>: a property over a field or property found by reflection.
using System.Reflection;

namespace Unity.Properties
{
    public class ReflectedMemberProperty<TContainer, TValue> : Property<TContainer, TValue>
    {
        private readonly FieldInfo m_Field;
        private readonly PropertyInfo m_Property;
        private readonly string m_Name;

        public ReflectedMemberProperty(FieldInfo info, string name)
        {
            m_Field = info;
            m_Name = name;
            AddAttributes(info.GetCustomAttributes());
        }

        public ReflectedMemberProperty(PropertyInfo info, string name)
        {
            m_Property = info;
            m_Name = name;
            AddAttributes(info.GetCustomAttributes());
        }

        public override string Name => m_Name;

        public override bool IsReadOnly => m_Field != null ? m_Field.IsInitOnly : !m_Property.CanWrite;

        public override TValue GetValue(ref TContainer container)
        {
            return (TValue)(m_Field != null ? m_Field.GetValue(container) : m_Property.GetValue(container));
        }

        /// <summary>
        /// There is no read-only check, so a readonly field is still written through reflection,
        /// whereas Unity's SetValue throws when IsReadOnly is true.
        /// </summary>
        public override void SetValue(ref TContainer container, TValue value)
        {
            object boxed = container;
            if (m_Field != null)
            {
                m_Field.SetValue(boxed, value);
            }
            else
            {
                m_Property.SetValue(boxed, value);
            }
            container = (TContainer)boxed;
        }
    }
}
