// Stand-in for UnityEngine.Rendering.ShaderTagId: a shader pass tag by name.
namespace UnityEngine.Rendering
{
    public struct ShaderTagId
    {
        public ShaderTagId(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }
}
