// Stand-in for UnityEngine.Rendering.RTHandle: a render target handle with its texture; nothing is rendered into it.
namespace UnityEngine.Rendering
{
    public class RTHandle
    {
        internal RTHandle(RenderTexture rt)
        {
            this.rt = rt;
        }

        public RenderTexture rt { get; private set; }
        public RTHandleProperties rtHandleProperties => new RTHandleProperties { rtHandleScale = new Vector4(1f, 1f, 1f, 1f) };

        public static implicit operator Texture(RTHandle handle) => handle?.rt;

        public void Release()
        {
            rt = null;
        }
    }

    public struct RTHandleProperties
    {
        public Vector4 rtHandleScale;
    }
}
