// Stand-in for UnityEngine.JsonUtility: writes an object's serialized fields as JSON, as Unity's serializer sees them.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var json = new StringBuilder();
            if (obj != null)
            {
                WriteObject(json, obj, 0);
            }
            return json.ToString();
        }

        private static void WriteObject(StringBuilder json, object obj, int depth)
        {
            json.Append('{');
            bool first = true;
            for (Type t = obj.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly;
                    if (!serialized || t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    json.Append(first ? "\"" : ",\"").Append(field.Name).Append("\":");
                    WriteValue(json, field.GetValue(obj), depth + 1);
                    first = false;
                }
            }
            json.Append('}');
        }

        private static void WriteValue(StringBuilder json, object value, int depth)
        {
            switch (value)
            {
                case null:
                    json.Append("null");
                    break;
                case string s:
                    json.Append('"').Append(s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n")).Append('"');
                    break;
                case bool b:
                    json.Append(b ? "true" : "false");
                    break;
                case Enum e:
                    json.Append(Convert.ToInt64(e, CultureInfo.InvariantCulture));
                    break;
                case IFormattable number when value.GetType().IsPrimitive:
                    json.Append(number.ToString(null, CultureInfo.InvariantCulture));
                    break;
                case Object o:
                    json.Append("{\"instanceID\":").Append(o ? o.GetInstanceID() : 0).Append('}');
                    break;
                // Any IList is written as an array here, including nested lists and arrays, which
                // Unity's serializer skips; Unity writes only arrays and List<T> of serializable
                // elements.
                case IList list:
                    json.Append('[');
                    for (int i = 0; i < list.Count; i++)
                    {
                        json.Append(i == 0 ? string.Empty : ",");
                        WriteValue(json, list[i], depth + 1);
                    }
                    json.Append(']');
                    break;
                // Any other value with fields is written as an object here, whereas Unity writes
                // custom classes and structs only when they are marked [Serializable].
                default:
                    if (depth < 10)
                    {
                        WriteObject(json, value, depth);
                    }
                    else
                    {
                        json.Append("{}");
                    }
                    break;
            }
        }
    }
}
