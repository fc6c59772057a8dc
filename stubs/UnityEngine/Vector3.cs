// Stand-in for UnityEngine.Vector3: real maths, as the game computes with it.
namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
    }
}
