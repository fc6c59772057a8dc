// Stand-in for UnityEngine.GUILayout: immediate-mode layout controls; nothing is drawn, no button is clicked and controls return the value they were given.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The scopes' constructors and Dispose do nothing, where Unity's begin and end a layout group,
    /// and ScrollViewScope keeps the position it was given, not one moved by scrolling.
    /// </summary>
    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => selected;
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        public class HorizontalScope : IDisposable
        {
            public HorizontalScope(params GUILayoutOption[] options) { }
            public HorizontalScope(GUIStyle style, params GUILayoutOption[] options) { }
            public void Dispose() { }
        }

        public class VerticalScope : IDisposable
        {
            public VerticalScope(params GUILayoutOption[] options) { }
            public VerticalScope(GUIStyle style, params GUILayoutOption[] options) { }
            public void Dispose() { }
        }

        public class AreaScope : IDisposable
        {
            public AreaScope(Rect screenRect) { }
            public void Dispose() { }
        }

        public class ScrollViewScope : IDisposable
        {
            public ScrollViewScope(Vector2 scrollPosition, params GUILayoutOption[] options)
            {
                this.scrollPosition = scrollPosition;
            }

            public Vector2 scrollPosition { get; }
            public void Dispose() { }
        }
    }

    public sealed class GUILayoutOption
    {
    }
}
