// Stand-in for UnityEngine.Vector2: real maths, as the game computes with it.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;
    }
}
