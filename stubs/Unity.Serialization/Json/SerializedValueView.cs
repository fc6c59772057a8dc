// Stand-in for Unity.Serialization.Json.SerializedValueView: a read-only view of one parsed JSON value.
using System;
using System.Globalization;
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    public readonly struct SerializedValueView
    {
        private readonly UnsafeValueView m_View;

        internal SerializedValueView(UnsafeValueView view)
        {
            m_View = view;
        }

        public TokenType Type => m_View?.Type ?? TokenType.Undefined;

        public SerializedValueView this[string name] => AsObjectView()[name];

        internal UnsafeValueView AsUnsafe()
        {
            return m_View;
        }

        public SerializedObjectView AsObjectView()
        {
            return new SerializedObjectView(Expect(TokenType.Object));
        }

        public SerializedStringView AsStringView()
        {
            return new SerializedStringView(Expect(TokenType.String));
        }

        public SerializedPrimitiveView AsPrimitiveView()
        {
            return new SerializedPrimitiveView(Expect(TokenType.Primitive));
        }

        public int AsInt32()
        {
            return int.Parse(m_View.Text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public long AsInt64()
        {
            return long.Parse(m_View.Text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public double AsDouble()
        {
            return double.Parse(m_View.Text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public bool AsBoolean()
        {
            return m_View.Text == "true";
        }

        public override string ToString()
        {
            return m_View?.Text ?? string.Empty;
        }

        private UnsafeValueView Expect(TokenType type)
        {
            if (Type != type)
            {
                throw new InvalidOperationException($"Expected a JSON {type} but found {Type}");
            }
            return m_View;
        }
    }
}
