/*
 * Hooks that run around deserialization, once before it and once after it.
 */
using Unity.Serialization.Json;

namespace Oblelin.Game.SaveLoad
{
    public interface ISavableCallbackReceiver
    {
        void OnBeforeDeserialize();
        void OnAfterDeserialize();
    }
}
