// Stand-in for UnityEngine.Shader: a shader by name, property ids and global values.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
    }
}
