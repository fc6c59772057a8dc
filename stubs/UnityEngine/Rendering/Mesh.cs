// Stand-in for UnityEngine.Mesh: vertex and index data it keeps; nothing is uploaded.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
