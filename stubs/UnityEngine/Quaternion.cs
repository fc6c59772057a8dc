// Stand-in for UnityEngine.Quaternion: real maths, as the game computes with it.
namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
