// Stand-in for Unity.Serialization.Json.SerializedMemberView: the name and value of one member of a JSON object.
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    /// <summary>
    /// Wraps a stored name and raw value node in new public views on each call.
    /// </summary>
    public readonly struct SerializedMemberView
    {
        private readonly string m_Name;
        private readonly UnsafeValueView m_Value;

        internal SerializedMemberView(UnsafeValueView value, string name = null)
        {
            m_Name = name;
            m_Value = value;
        }

        public SerializedStringView Name()
        {
            return new SerializedStringView(new UnsafeValueView { Type = TokenType.String, Text = m_Name });
        }

        public SerializedValueView Value()
        {
            return new SerializedValueView(m_Value);
        }
    }
}
