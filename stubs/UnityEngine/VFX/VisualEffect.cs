// Stand-in for UnityEngine.VFX.VisualEffect: a visual effect instance; it keeps the properties set on it (by name or Shader.PropertyToID id), nothing is simulated, so no particle is ever alive.
namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private readonly ShaderPropertyStore m_Properties = new ShaderPropertyStore();

        public int aliveParticleCount => 0;
        public int initialEventID { get; set; }

        /// <summary>
        /// Play, Stop and Reinit do nothing in this stub, whereas in Unity they start, stop and
        /// restart the effect's simulation, so no event is ever sent to the effect.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void Reinit() { }

        public void SetFloat(int nameID, float f) => m_Properties.Set(nameID, f);
        public void SetFloat(string name, float f) => SetFloat(Shader.PropertyToID(name), f);
        public float GetFloat(int nameID) => m_Properties.Get<float>(nameID);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public bool HasFloat(int nameID) => m_Properties.Has<float>(nameID);
        public bool HasFloat(string name) => HasFloat(Shader.PropertyToID(name));
        public void SetVector3(int nameID, Vector3 v) => m_Properties.Set(nameID, v);
        public void SetVector3(string name, Vector3 v) => SetVector3(Shader.PropertyToID(name), v);
        public Vector3 GetVector3(int nameID) => m_Properties.Get<Vector3>(nameID);
        public Vector3 GetVector3(string name) => GetVector3(Shader.PropertyToID(name));
        public bool HasVector3(int nameID) => m_Properties.Has<Vector3>(nameID);
        public bool HasVector3(string name) => HasVector3(Shader.PropertyToID(name));
        public void SetVector4(int nameID, Vector4 v) => m_Properties.Set(nameID, v);
        public void SetVector4(string name, Vector4 v) => SetVector4(Shader.PropertyToID(name), v);
        public Vector4 GetVector4(int nameID) => m_Properties.Get<Vector4>(nameID);
        public Vector4 GetVector4(string name) => GetVector4(Shader.PropertyToID(name));
        public void SetBool(int nameID, bool b) => m_Properties.Set(nameID, b);
        public void SetBool(string name, bool b) => SetBool(Shader.PropertyToID(name), b);
        public void SetMesh(int nameID, Mesh m) => m_Properties.Set(nameID, m);
        public void SetMesh(string name, Mesh m) => SetMesh(Shader.PropertyToID(name), m);
        public void SetGradient(int nameID, Gradient g) => m_Properties.Set(nameID, g);
        public void SetGradient(string name, Gradient g) => SetGradient(Shader.PropertyToID(name), g);
        public bool HasGradient(int nameID) => m_Properties.Has<Gradient>(nameID);
        public bool HasGradient(string name) => HasGradient(Shader.PropertyToID(name));
        public void SetAnimationCurve(int nameID, AnimationCurve c) => m_Properties.Set(nameID, c);
        public void SetAnimationCurve(string name, AnimationCurve c) => SetAnimationCurve(Shader.PropertyToID(name), c);
        public bool HasAnimationCurve(int nameID) => m_Properties.Has<AnimationCurve>(nameID);
        public bool HasAnimationCurve(string name) => HasAnimationCurve(Shader.PropertyToID(name));
    }
}
