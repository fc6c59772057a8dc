// Stand-in for UnityEngine.Color: real maths, as the game computes with it.
namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }
}
