// Stand-in for Unity.Serialization.Json.SerializedObjectReaderConfiguration: how a SerializedObjectReader reads its stream.
namespace Unity.Serialization.Json
{
    public struct SerializedObjectReaderConfiguration
    {
        public bool UseReadAsync;

        public static SerializedObjectReaderConfiguration Default => new SerializedObjectReaderConfiguration();
    }
}
