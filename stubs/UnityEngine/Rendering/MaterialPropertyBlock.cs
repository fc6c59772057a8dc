// Stand-in for UnityEngine.MaterialPropertyBlock: per-renderer property overrides, kept by name and id.
namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        internal readonly ShaderPropertyStore Properties = new ShaderPropertyStore();

        public void SetFloat(string name, float value) => Properties.Set(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => Properties.Set(nameID, value);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public void SetVector(string name, Vector4 value) => Properties.Set(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => Properties.Set(nameID, value);
        public void SetTexture(string name, Texture value) => Properties.Set(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => Properties.Set(nameID, value);
    }
}
