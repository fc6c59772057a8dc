// Stand-in for Unity.Serialization.Json's tokenizer and parser: reads JSON text into a tree of values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Unity.Serialization.Json.LowLevel
{
    internal sealed class JsonParser
    {
        private readonly string m_Text;
        private int m_Position;

        private JsonParser(string text)
        {
            m_Text = text;
        }

        internal static UnsafeValueView Parse(string text)
        {
            var parser = new JsonParser(text);
            var value = parser.ReadValue();
            parser.SkipWhiteSpace();
            if (parser.m_Position < text.Length && text[parser.m_Position] != '\0')
            {
                throw parser.Error("unexpected text after the value");
            }
            return value;
        }

        private UnsafeValueView ReadValue()
        {
            SkipWhiteSpace();
            if (m_Position >= m_Text.Length)
            {
                throw Error("unexpected end of input");
            }
            switch (m_Text[m_Position])
            {
                case '{':
                    return ReadObject();
                case '[':
                    return ReadArray();
                case '"':
                    return new UnsafeValueView { Type = TokenType.String, Text = ReadString() };
                default:
                    var start = m_Position;
                    while (m_Position < m_Text.Length && (char.IsLetterOrDigit(m_Text[m_Position]) || m_Text[m_Position] is '-' or '+' or '.'))
                    {
                        m_Position++;
                    }
                    if (start == m_Position)
                    {
                        throw Error($"unexpected '{m_Text[m_Position]}'");
                    }
                    return new UnsafeValueView { Type = TokenType.Primitive, Text = m_Text.Substring(start, m_Position - start) };
            }
        }

        private UnsafeValueView ReadObject()
        {
            var view = new UnsafeValueView { Type = TokenType.Object, Members = new List<KeyValuePair<string, UnsafeValueView>>() };
            m_Position++;
            if (Peek() == '}')
            {
                m_Position++;
                return view;
            }
            while (true)
            {
                if (Peek() != '"')
                {
                    throw Error("expected a key");
                }
                var key = ReadString();
                Expect(':');
                view.Members.Add(new KeyValuePair<string, UnsafeValueView>(key, ReadValue()));
                if (Next() == '}')
                {
                    return view;
                }
            }
        }

        private UnsafeValueView ReadArray()
        {
            var view = new UnsafeValueView { Type = TokenType.Array, Elements = new List<UnsafeValueView>() };
            m_Position++;
            if (Peek() == ']')
            {
                m_Position++;
                return view;
            }
            while (true)
            {
                view.Elements.Add(ReadValue());
                if (Next() == ']')
                {
                    return view;
                }
            }
        }

        private string ReadString()
        {
            var builder = new StringBuilder();
            m_Position++;
            while (true)
            {
                if (m_Position >= m_Text.Length)
                {
                    throw Error("unterminated string");
                }
                var c = m_Text[m_Position++];
                if (c == '"')
                {
                    return builder.ToString();
                }
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                c = m_Text[m_Position++];
                switch (c)
                {
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'u':
                        builder.Append((char)int.Parse(m_Text.Substring(m_Position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        m_Position += 4;
                        break;
                    default: builder.Append(c); break;
                }
            }
        }

        private char Peek()
        {
            SkipWhiteSpace();
            return m_Position < m_Text.Length ? m_Text[m_Position] : '\0';
        }

        private char Next()
        {
            var c = Peek();
            if (c != ',' && c != '}' && c != ']')
            {
                throw Error("expected ',' or a closing bracket");
            }
            m_Position++;
            return c;
        }

        private void Expect(char expected)
        {
            if (Peek() != expected)
            {
                throw Error($"expected '{expected}'");
            }
            m_Position++;
        }

        private void SkipWhiteSpace()
        {
            while (m_Position < m_Text.Length && char.IsWhiteSpace(m_Text[m_Position]))
            {
                m_Position++;
            }
        }

        private Exception Error(string message)
        {
            return new FormatException($"Invalid JSON at {m_Position}: {message}");
        }
    }
}
