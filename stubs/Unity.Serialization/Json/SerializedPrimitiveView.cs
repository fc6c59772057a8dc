// Stand-in for Unity.Serialization.Json.SerializedPrimitiveView: a JSON number, boolean or null.
using System.Globalization;
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    public readonly struct SerializedPrimitiveView
    {
        private readonly string m_Text;

        internal SerializedPrimitiveView(UnsafeValueView view)
        {
            m_Text = view.Text;
        }

        public bool IsIntegral()
        {
            return long.TryParse(m_Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)
                || ulong.TryParse(m_Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        }

        public bool IsSigned()
        {
            return m_Text.StartsWith("-");
        }

        public bool IsDecimal()
        {
            return !IsIntegral() && double.TryParse(m_Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
                && !double.IsNaN(value) && !double.IsInfinity(value);
        }

        public bool IsInfinity()
        {
            return m_Text is "Infinity" or "-Infinity";
        }

        public bool IsNaN()
        {
            return m_Text == "NaN";
        }

        public bool IsBoolean()
        {
            return m_Text is "true" or "false";
        }

        public bool IsNull()
        {
            return m_Text == "null";
        }

        public long AsInt64()
        {
            return long.Parse(m_Text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public ulong AsUInt64()
        {
            return ulong.Parse(m_Text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public float AsFloat()
        {
            return float.Parse(m_Text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public double AsDouble()
        {
            return double.Parse(m_Text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public bool AsBoolean()
        {
            return m_Text == "true";
        }
    }
}
