/*
 * Holds a set of save objects of mixed types and converts it to UTF-8 JSON bytes and back. Get and
 * Replace return the first element of the requested type found while walking the set. If none is
 * found, they log an error and return a new instance. Replace also writes the match into the
 * caller's variable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Unity.Collections;
using Unity.Properties;
using Unity.Serialization.Json;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    [Serializable]
    public class GenericSaveData
    {
        /// <summary>
        /// Lookups match by type, so if two objects of the same type are stored, which one Get
        /// returns depends on the set's iteration order.
        /// </summary>
        private HashSet<object> m_data = new();
        
        private const string LOG_HEADER = "GenericSaveData";
        
        public TSaveData Get<TSaveData>()
        {
            foreach (object element in m_data)
            {
                if (element is TSaveData tSaveData)
                {
                    return tSaveData;
                }
            }
            
            Debug.LogError($"Can't find Data of Type: {typeof(TSaveData)}");
            return Activator.CreateInstance<TSaveData>();
        }

        public TSaveData Replace<TSaveData>(ref TSaveData target)
        {
            foreach (object element in m_data)
            {
                if (element is TSaveData tSaveData)
                {
                    target = tSaveData;
                    return tSaveData;
                }
            }
                        
            Debug.LogError($"Can't find Data of Type: {typeof(TSaveData)}");
            // The target is left untouched when nothing matches.
            return Activator.CreateInstance<TSaveData>();
        }

        public void Set<TSaveData>(TSaveData data)
        {
            // HashSet.Add returns false when an equal object is already stored; this is logged and
            // otherwise ignored.
            bool success = m_data.Add(data);
            if (!success)
            {
                Debug.LogError($"[{LOG_HEADER}] failed to add data from {data}");
            }
        }

        public byte[] Serialize()
        {
            var writer = new JsonWriter(Allocator.Persistent, default);
            try
            {
                JsonSerialization.ToJson(writer, m_data);
                string jsonString = writer.ToString();
                byte[] bytes = Encoding.UTF8.GetBytes(jsonString);
                return bytes;
            }
            catch (Exception e)
            {
                // On failure, each stored element's type is logged, and an empty array is returned
                // instead of throwing.
                Debug.LogError("ERROR OCCURRED DURING SERIALIZATION:");
                foreach (object value in m_data)
                {
                    Debug.LogError(value.GetType());
                }
                
                Debug.LogException(e);
                return Array.Empty<byte>();
            }
            finally
            {
                writer.Dispose();
            }
        }
        
        public void Deserialize(byte[] bytes)
        {
            string dataString = Encoding.UTF8.GetString(bytes);
            // Replaces the whole set with the decoded one rather than merging into it.
            m_data = JsonSerialization.FromJson<HashSet<object>>(dataString);
        }
    }
}
