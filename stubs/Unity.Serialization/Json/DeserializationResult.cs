// Stand-in for Unity.Serialization.Json.DeserializationResult: the events of one JSON read.
using System;
using System.Collections.Generic;

namespace Unity.Serialization.Json
{
    public readonly struct DeserializationResult
    {
        private readonly List<DeserializationEvent> m_Events;

        internal DeserializationResult(List<DeserializationEvent> events)
        {
            m_Events = events;
        }

        public bool DidSucceed()
        {
            return m_Events == null || !m_Events.Exists(e => e.Type == EventType.Error);
        }

        internal void Throw()
        {
            var error = m_Events.Find(e => e.Type == EventType.Error);
            throw new InvalidOperationException("JSON deserialization failed: " + error.Payload, error.Payload as Exception);
        }
    }
}
