// Stand-in for Unity.Serialization.Json's built-in adapters: library types written as a single JSON string.
using System;
using System.Globalization;
using Unity.Serialization.Json.Adapters;

namespace Unity.Serialization.Json
{
    internal sealed class BuiltInAdapters : IJsonAdapter<DateTime>
    {
        public void Serialize(JsonStringBuffer writer, DateTime value)
        {
            writer.WriteEncodedJsonString(value.ToString("o", CultureInfo.InvariantCulture));
        }

        public DateTime Deserialize(SerializedValueView view)
        {
            return DateTime.Parse(view.AsStringView().ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
    }
}
