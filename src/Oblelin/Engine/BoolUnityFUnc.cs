/*
 * Gives SerializableCallback<bool> a concrete non-generic class usable as a serialized field type.
 */
namespace Oblelin.Engine
{
    [System.Serializable]
    public class BoolUnityFunc : SerializableCallback<bool> {}
}
