// Stand-in for UnityEngine.Material: a shader with its properties (kept by name and by Shader.PropertyToID id) and keywords; nothing is drawn here.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly ShaderPropertyStore m_Properties = new ShaderPropertyStore();
        private readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            m_Properties.CopyFrom(source.m_Properties);
            m_Keywords.UnionWith(source.m_Keywords);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public void SetFloat(string name, float value) => m_Properties.Set(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_Properties.Set(nameID, value);
        public float GetFloat(string name) => m_Properties.Get<float>(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => m_Properties.Get<float>(nameID);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public void SetVector(string name, Vector4 value) => m_Properties.Set(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => m_Properties.Set(nameID, value);
        public void SetColor(string name, Color value) => m_Properties.Set(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Properties.Set(nameID, value);
        public Color GetColor(string name) => m_Properties.Get<Color>(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => m_Properties.Get<Color>(nameID);
        public void SetTexture(string name, Texture value) => m_Properties.Set(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => m_Properties.Set(nameID, value);

        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);

        /// <summary>
        /// Always -1, whereas Unity returns the index of the shader pass with that name.
        /// </summary>
        public int FindPass(string passName) => -1;
        /// <summary>
        /// Always false and activates nothing, whereas Unity returns true once the pass is set up
        /// for drawing.
        /// </summary>
        public bool SetPass(int pass) => false;
    }
}
