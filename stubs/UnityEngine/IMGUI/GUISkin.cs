// Stand-in for UnityEngine.GUISkin: a set of GUI styles.
namespace UnityEngine
{
    public sealed class GUISkin : ScriptableObject
    {
    }
}
