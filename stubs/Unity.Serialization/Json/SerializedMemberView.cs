// Stand-in for Unity.Serialization.Json.SerializedMemberView: the value of one member of a JSON object.
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    public readonly struct SerializedMemberView
    {
        private readonly UnsafeValueView m_Value;

        internal SerializedMemberView(UnsafeValueView value)
        {
            m_Value = value;
        }

        public SerializedValueView Value()
        {
            return new SerializedValueView(m_Value);
        }
    }
}
