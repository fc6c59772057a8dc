/*
 * JSON adapter for float4, registered as a global adapter when the runtime loads. Serialize builds
 * an object with keys x, y, z and w in a reusable writer, snapping values near zero to 0, and
 * copies the text into the output buffer; Deserialize reads the same four keys back.
 */
using Unity.Collections;
using Unity.Mathematics;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Engine.Serialization
{
    public class Float4Adapter : IJsonAdapter<float4>
    {
        [RuntimeInitializeOnLoadMethod]
        static void StaticRegister()
        {
            JsonSerialization.AddGlobalAdapter(new Float4Adapter());
        }
        
        private JsonWriter m_writer;
        
        public Float4Adapter()
        {
            // The writer is allocated once with Persistent memory, reused for every call, and
            // released in the finalizer.
            m_writer = new JsonWriter(16, Allocator.Persistent, new JsonWriterOptions
            {
            });
        }
        
        ~Float4Adapter()
        {
            m_writer.Dispose();
            m_writer = new JsonWriter();
        }
        
        public void Serialize(Unity.Serialization.Json.JsonStringBuffer writer, float4 value)
        {
            m_writer.WriteBeginObject();
            m_writer.WriteKey("x");
            {
                m_writer.WriteValue(SafeCheck(value.x));
            }
            m_writer.WriteKey("y");
            {
                m_writer.WriteValue(SafeCheck(value.y));
            }
            m_writer.WriteKey("z");
            {
                m_writer.WriteValue(SafeCheck(value.z));
            }
            m_writer.WriteKey("w");
            {
                m_writer.WriteValue(SafeCheck(value.w));
            }
            m_writer.WriteEndObject();
            
            writer.Write(m_writer.ToString());
            // Clearing after each call leaves the reused writer empty for the next value.
            m_writer.Clear();
        }

        private float SafeCheck(float val)
        {
            // Any value whose magnitude is below this threshold is written as exactly 0.0; for
            // example 5e-8 and -1e-9 become 0, while 0.001 is kept.
            if (math.abs(val) < 0.000000119209290f)
            {
                return 0.0f;
            }
            
            return val;
        }

        public float4 Deserialize(SerializedValueView view)
        {
            float x;
            float y = 0.0f;
            float z;
            float w = 0.0f;
            
            var objectView = view.AsObjectView();
            objectView.TryGetValueAsFloat("x", out x);
            objectView.TryGetValueAsFloat("y", out y);
            objectView.TryGetValueAsFloat("z", out z);
            objectView.TryGetValueAsFloat("w", out w);
            
            return new float4(x, y, z, w);
        }
    }
}
