// Stand-in for Sirenix.Serialization.SerializationUtility: writes and reads values (strings, Guids, numbers, dictionaries) as bytes.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Sirenix.Serialization
{
    public static class SerializationUtility
    {
        /// <summary>
        /// The format argument is ignored: values are written as tagged UTF-8 text, not as Odin's
        /// binary format, so bytes written by one cannot be read by the other.
        /// </summary>
        public static byte[] SerializeValue<T>(T value, DataFormat format)
        {
            var text = new StringBuilder();
            Write(text, value);
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        public static T DeserializeValue<T>(byte[] bytes, DataFormat format)
        {
            try
            {
                int position = 0;
                return (T)Read(Encoding.UTF8.GetString(bytes), ref position, typeof(T));
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Only null, Guids, dictionaries and values with an invariant string form are handled; any
        /// other object is written as its string, not field by field as Odin serializes it.
        /// </summary>
        private static void Write(StringBuilder text, object value)
        {
            switch (value)
            {
                case null:
                    text.Append('n');
                    break;
                case Guid guid:
                    text.Append('g').Append(guid.ToString("N"));
                    break;
                case IDictionary dictionary:
                    text.Append('d').Append(dictionary.Count).Append(':');
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        Write(text, entry.Key);
                        Write(text, entry.Value);
                    }
                    break;
                default:
                    string s = Convert.ToString(value, CultureInfo.InvariantCulture);
                    text.Append('s').Append(s.Length).Append(':').Append(s);
                    break;
            }
        }

        private static object Read(string text, ref int position, Type type)
        {
            char tag = text[position++];
            switch (tag)
            {
                case 'n':
                    return null;
                case 'g':
                    position += 32;
                    return Guid.ParseExact(text.Substring(position - 32, 32), "N");
                case 'd':
                    int count = ReadLength(text, ref position);
                    var dictionary = (IDictionary)Activator.CreateInstance(type);
                    Type[] arguments = type.GetGenericArguments();
                    for (int i = 0; i < count; i++)
                    {
                        object key = Read(text, ref position, arguments[0]);
                        dictionary[key] = Read(text, ref position, arguments[1]);
                    }
                    return dictionary;
                case 's':
                    int length = ReadLength(text, ref position);
                    string s = text.Substring(position, length);
                    position += length;
                    if (type == typeof(string) || type == typeof(object))
                    {
                        return s;
                    }
                    return type.IsEnum ? Enum.Parse(type, s) : Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
                default:
                    throw new FormatException("Unknown entry '" + tag + "'");
            }
        }

        private static int ReadLength(string text, ref int position)
        {
            int colon = text.IndexOf(':', position);
            int length = int.Parse(text.Substring(position, colon - position), CultureInfo.InvariantCulture);
            position = colon + 1;
            return length;
        }
    }
}
