// Stand-in for Unity.Serialization.Json.DeserializationEvent: a problem met while reading JSON.
namespace Unity.Serialization.Json
{
    public enum EventType
    {
        Log,
        Warning,
        Error
    }

    public readonly struct DeserializationEvent
    {
        internal DeserializationEvent(EventType type, object payload)
        {
            Type = type;
            Payload = payload;
        }

        public EventType Type { get; }

        public object Payload { get; }
    }
}
