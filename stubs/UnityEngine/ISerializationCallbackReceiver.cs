// Stand-in for UnityEngine.ISerializationCallbackReceiver: called around the copy of serialized data (Instantiate).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
