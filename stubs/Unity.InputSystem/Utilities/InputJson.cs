// Part of the Input System stand-in: a small JSON reader for .inputactions text (objects, arrays, strings, numbers, booleans, null).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine.InputSystem.Utilities
{
    internal sealed class InputJson
    {
        private readonly string m_Text;
        private int m_Pos;

        private InputJson(string text)
        {
            m_Text = text;
        }

        public static object Parse(string text)
        {
            var reader = new InputJson(text);
            object value = reader.ReadValue();
            reader.SkipWhitespace();
            if (reader.m_Pos != text.Length)
            {
                throw reader.Error("unexpected text after the value");
            }
            return value;
        }

        public static string GetString(Dictionary<string, object> obj, string key)
        {
            return obj != null && obj.TryGetValue(key, out object value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }

        public static bool GetBool(Dictionary<string, object> obj, string key)
        {
            return obj != null && obj.TryGetValue(key, out object value) && value is bool b && b;
        }

        public static List<object> GetList(Dictionary<string, object> obj, string key)
        {
            return obj != null && obj.TryGetValue(key, out object value) ? value as List<object> : null;
        }

        private FormatException Error(string message)
        {
            return new FormatException($"Invalid JSON at {m_Pos}: {message}");
        }

        private void SkipWhitespace()
        {
            while (m_Pos < m_Text.Length && char.IsWhiteSpace(m_Text[m_Pos]))
            {
                m_Pos++;
            }
        }

        private object ReadValue()
        {
            SkipWhitespace();
            if (m_Pos >= m_Text.Length)
            {
                throw Error("unexpected end");
            }
            char c = m_Text[m_Pos];
            switch (c)
            {
                case '{':
                    return ReadObject();
                case '[':
                    return ReadArray();
                case '"':
                    return ReadString();
                case 't':
                    return ReadWord("true", true);
                case 'f':
                    return ReadWord("false", false);
                case 'n':
                    return ReadWord("null", null);
                default:
                    return ReadNumber();
            }
        }

        private object ReadWord(string word, object value)
        {
            if (string.CompareOrdinal(m_Text, m_Pos, word, 0, word.Length) != 0)
            {
                throw Error("unknown word");
            }
            m_Pos += word.Length;
            return value;
        }

        private double ReadNumber()
        {
            int start = m_Pos;
            while (m_Pos < m_Text.Length && "+-0123456789.eE".IndexOf(m_Text[m_Pos]) >= 0)
            {
                m_Pos++;
            }
            if (!double.TryParse(m_Text.Substring(start, m_Pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                throw Error("bad number");
            }
            return number;
        }

        private Dictionary<string, object> ReadObject()
        {
            var obj = new Dictionary<string, object>();
            m_Pos++;
            SkipWhitespace();
            if (m_Pos < m_Text.Length && m_Text[m_Pos] == '}')
            {
                m_Pos++;
                return obj;
            }
            while (true)
            {
                SkipWhitespace();
                if (m_Pos >= m_Text.Length || m_Text[m_Pos] != '"')
                {
                    throw Error("expected a key");
                }
                string key = ReadString();
                SkipWhitespace();
                if (m_Pos >= m_Text.Length || m_Text[m_Pos] != ':')
                {
                    throw Error("expected ':'");
                }
                m_Pos++;
                obj[key] = ReadValue();
                SkipWhitespace();
                if (m_Pos < m_Text.Length && m_Text[m_Pos] == ',')
                {
                    m_Pos++;
                    continue;
                }
                if (m_Pos < m_Text.Length && m_Text[m_Pos] == '}')
                {
                    m_Pos++;
                    return obj;
                }
                throw Error("expected ',' or '}'");
            }
        }

        private List<object> ReadArray()
        {
            var list = new List<object>();
            m_Pos++;
            SkipWhitespace();
            if (m_Pos < m_Text.Length && m_Text[m_Pos] == ']')
            {
                m_Pos++;
                return list;
            }
            while (true)
            {
                list.Add(ReadValue());
                SkipWhitespace();
                if (m_Pos < m_Text.Length && m_Text[m_Pos] == ',')
                {
                    m_Pos++;
                    continue;
                }
                if (m_Pos < m_Text.Length && m_Text[m_Pos] == ']')
                {
                    m_Pos++;
                    return list;
                }
                throw Error("expected ',' or ']'");
            }
        }

        private string ReadString()
        {
            var sb = new StringBuilder();
            m_Pos++;
            while (m_Pos < m_Text.Length)
            {
                char c = m_Text[m_Pos++];
                if (c == '"')
                {
                    return sb.ToString();
                }
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (m_Pos >= m_Text.Length)
                {
                    break;
                }
                char e = m_Text[m_Pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 't': sb.Append('\t'); break;
                    case 'r': sb.Append('\r'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (m_Pos + 4 > m_Text.Length)
                        {
                            throw Error("bad escape");
                        }
                        sb.Append((char)Convert.ToInt32(m_Text.Substring(m_Pos, 4), 16));
                        m_Pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw Error("unterminated string");
        }
    }
}
