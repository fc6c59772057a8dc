// Stand-in for UnityEngine.GL: immediate-mode drawing; nothing is drawn.
namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;
        public const int LINE_STRIP = 2;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }
}
