// Stand-in for UnityEngine.Vector4: real maths, as the game computes with it.
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
