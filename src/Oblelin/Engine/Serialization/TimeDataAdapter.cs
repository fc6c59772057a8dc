/*
 * Writes TimeData to JSON as a bare number holding its elapsed time; reading restores that value
 * with delta time zero, e.g. 12.5 loads as (12.5, 0).
 */
using Sirenix.Serialization;
using Unity.Core;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using Unity.Serialization.Json.LowLevel;
using UnityEngine;

namespace Oblelin.Engine.Serialization
{
    public class TimeDataAdapter : IJsonAdapter<TimeData>
    {
        public void Serialize(JsonStringBuffer writer, TimeData value)
        {
            writer.Write(value.ElapsedTime);
        }

        public TimeData Deserialize(SerializedValueView view)
        {
            return new TimeData(view.AsDouble(),0f);
        }
    }
}
