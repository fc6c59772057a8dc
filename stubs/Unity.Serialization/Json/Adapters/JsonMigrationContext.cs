// Stand-in for Unity.Serialization.Json.Adapters.JsonMigrationContext: the old JSON object a migration reads from.
namespace Unity.Serialization.Json.Adapters
{
    public readonly struct JsonMigrationContext
    {
        private readonly JsonPropertyReader m_Reader;

        internal JsonMigrationContext(int serializedVersion, SerializedObjectView serializedObject, JsonPropertyReader reader)
        {
            SerializedVersion = serializedVersion;
            SerializedObject = serializedObject;
            m_Reader = reader;
        }

        public int SerializedVersion { get; }

        public SerializedObjectView SerializedObject { get; }

        public TValue Read<TValue>()
        {
            return Read<TValue>(SerializedObject);
        }

        public TValue Read<TValue>(SerializedObjectView view)
        {
            return m_Reader.ReadValue<TValue>(view.View, default, false, true);
        }

        public TValue Read<TValue>(string name)
        {
            var member = SerializedObject.View.Find(name);
            return member == null ? default : m_Reader.ReadValue<TValue>(member, default);
        }
    }
}
