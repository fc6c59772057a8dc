// Stand-in for Unity.Serialization.Json.SerializedStringView: the text of a JSON string.
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    public readonly struct SerializedStringView
    {
        private readonly UnsafeValueView m_View;

        internal SerializedStringView(UnsafeValueView view)
        {
            m_View = view;
        }

        public bool Equals(string other)
        {
            return m_View.Text == other;
        }

        public override string ToString()
        {
            return m_View.Text;
        }
    }
}
