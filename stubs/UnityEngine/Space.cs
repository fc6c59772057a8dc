// Stand-in for UnityEngine.Space: the frame a Transform moves or rotates in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
