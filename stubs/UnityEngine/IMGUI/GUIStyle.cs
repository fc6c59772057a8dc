// Stand-in for UnityEngine.GUIStyle: a GUI style's settings.
namespace UnityEngine
{
    public class GUIStyle
    {
        /// <summary>
        /// Unlike Unity's GUIStyle, normal cannot be assigned here.
        /// </summary>
        public GUIStyleState normal { get; } = new GUIStyleState();
        public RectOffset margin { get; set; } = new RectOffset();
        public float fixedHeight { get; set; }
        public float fixedWidth { get; set; }
        public bool stretchHeight { get; set; }
        public int fontSize { get; set; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }
}
