/*
 * Queues debug lines, strips, circles, spheres and distance rulers as drawable commands and
 * replays them with GL immediate-mode calls each time OnRenderObject runs, while ruler labels are
 * queued as a delegate that OnGUI invokes on repaint. Each drawing call captures the current color
 * and a matrix chosen by the coordinate-system setting, so SetColor, SetCoordinateSystem and
 * SetZTest only affect shapes added after them. Commands accumulate across frames until
 * ClearImmediately, or ClearAfterRendering at the end of the frame, empties the list and the label
 * delegate. Awake must run before any drawing call because it creates the command list and the
 * material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Debugging
{
    public class DebugRenderer : MonoBehaviour
    {
        /// <summary>
        /// Segment count used by the Circle and Sphere overloads that take none; 32 segments give
        /// 11.25 degrees per step.
        /// </summary>
        private const int DEFAULT_SEGMENTS_COUNT = 32;

        /// <summary>
        /// LOCAL draws through the component's localToWorldMatrix as read when a shape is queued;
        /// WORLD uses the identity matrix.
        /// </summary>
        public enum CoordinateSystem
        {
            LOCAL,
            WORLD
        }

        private interface IDrawable
        {
            void Draw();
        }

        /// <summary>
        /// Sits in the command list among the shapes, so a z-test change applies only to commands
        /// replayed after it; SetPass rebinds the material so the new value takes effect partway
        /// through the list.
        /// </summary>
        private struct ZTestDrawable : IDrawable
        {
            public Material Material;
            public int      ZTest;

            public void Draw()
            {
                Material.SetInt("_ZTest", ZTest);
                Material.SetPass(0);
            }
        }

        private struct LineDrawable : IDrawable
        {
            public Vector3  Start;
            public Vector3  End;
            public Color    Color;
            public Matrix4x4 Matrix;

            /// <summary>
            /// The matrix is pushed and multiplied in, so Start and End are in that matrix's space,
            /// and the GL matrix stack is restored afterwards.
            /// </summary>
            public void Draw()
            {
                GL.PushMatrix();
                GL.MultMatrix(Matrix);
                GL.Begin(GL.LINES);

                GL.Color(Color);
                GL.Vertex(Start);
                GL.Vertex(End);

                GL.End();
                GL.PopMatrix();
            }
        }

        /// <summary>
        /// Holds the vertex array by reference, so later changes the caller makes to that array
        /// show up in later renders.
        /// </summary>
        private struct StripDrawable : IDrawable
        {
            public Vector3[]  Vertices;
            public Color      Color;
            public Matrix4x4  Matrix;

            public void Draw()
            {
                GL.PushMatrix();
                GL.MultMatrix(Matrix);
                GL.Begin(GL.LINE_STRIP);

                GL.Color(Color);
                foreach (var vertex in Vertices) GL.Vertex(vertex);

                GL.End();
                GL.PopMatrix();
            }
        }

        /// <summary>
        /// Values for SetZTest, which writes them into the material's _ZTest property.
        /// </summary>
        public static class ZTest
        {
            public const int ALWAYS = 0;
            public const int LEQUAL = 2;
        }

        private static Material FactoryMaterial()
        {
            var g_Material = new Material(Shader.Find("Hidden/Internal-Colored"));

            // Turn on alpha blending
            g_Material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            g_Material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

            // Turn backface culling off
            g_Material.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);

            // Turn off depth writes
            g_Material.SetInt("_ZWrite", 0);

            return g_Material;
        }

        private Material                _material;
        private Color                   _color;
        /// <summary>
        /// Replayed in insertion order by OnRenderObject and kept between frames until cleared.
        /// </summary>
        private IList<IDrawable>        _commands;
        private Matrix4x4               _matrix;
        private CoordinateSystem        _coordinateSystem;
        /// <summary>
        /// Multicast delegate of pending GUI.Label calls built by Text; OnGUI invokes it on
        /// repaint.
        /// </summary>
        private Action                  _onGuiEvent;

        protected virtual void Awake()
        {
            _commands = new List<IDrawable>();
            _material = FactoryMaterial();
        }

        /// <summary>
        /// Waits until the frame has finished rendering before calling action.
        /// </summary>
        private IEnumerator AfterRendering(Action action)
        {
            yield return new WaitForEndOfFrame();
            action();
        }

        protected virtual void OnRenderObject()
        {
            // Binding the pass first means shapes queued before any ZTestDrawable draw with the
            // material's current settings.
            _material.SetPass(0);

            foreach (var command in _commands)
                command.Draw();
        }

        public void SetZTest(int value)
        {
            ZTestDrawable drawable;
            drawable.Material = _material;
            drawable.ZTest = value;

            _commands.Add(drawable);
        }

        public void SetCoordinateSystem(CoordinateSystem coordinateSystem)
        {
            _coordinateSystem = coordinateSystem;
        }

        public void SetColor(Color color)
        {
            _color = color;
        }

        public void ClearAfterRendering()
        {
            // This frame's commands still render once, and the list is emptied at end of frame.
            StartCoroutine(AfterRendering(ClearImmediately));
        }

        public void ClearImmediately()
        {
            _commands.Clear();
            // Removing a delegate from itself leaves null, which drops every queued label.
            _onGuiEvent -= _onGuiEvent;
        }

        /// <summary>
        /// The matrix is taken at call time, so a shape queued in LOCAL keeps the transform's pose
        /// from that moment even if the object moves later.
        /// </summary>
        private Matrix4x4 GetMatrix()
        {
            switch (_coordinateSystem)
            {
                case CoordinateSystem.LOCAL:
                    return transform.localToWorldMatrix;
                case CoordinateSystem.WORLD:
                    return Matrix4x4.identity;
            }

            // Reached only for values outside the two enum members, such as an integer cast to
            // CoordinateSystem.
            throw new System.NotImplementedException();
        }

        public void Line(Vector3 start, Vector3 end)
        {
            Line(start, end, GetMatrix());
        }

        public void Strip(Vector3[] vertices)
        {
            Strip(vertices, GetMatrix());
        }

        public void Circle(Vector3 center, Vector3 axis, float radius)
        {
            Circle(center, axis, radius, DEFAULT_SEGMENTS_COUNT);
        }

        public void Circle(Vector3 center, Vector3 axis, float radius, int segments)
        {
            Circle(center, axis, radius, segments, GetMatrix());
        }

        public void Sphere(Vector3 center, float radius)
        {
            Sphere(center, radius, DEFAULT_SEGMENTS_COUNT);
        }

        /// <summary>
        /// Three great circles around the Y, Z and X axes, each with its own random start point,
        /// form a wireframe sphere.
        /// </summary>
        public void Sphere(Vector3 center, float radius, int segments)
        {
            Circle(center, Vector3.up, radius, segments, GetMatrix());
            Circle(center, Vector3.forward, radius, segments, GetMatrix());
            Circle(center, Vector3.right, radius, segments, GetMatrix());
        }

        /// <summary>
        /// Builds segments + 1 points so the last one, rotated a full 360 degrees, meets the first
        /// and the strip closes; 32 segments store 33 points.
        /// </summary>
        private void Circle(Vector3 center, Vector3 axis, float radius, int segments, Matrix4x4 matrix)
        {
            var vertexCountRatioIdentity = 1.0f / segments;
            // Angle per segment in degrees, since Quaternion.AngleAxis takes degrees: 4 segments
            // give 90.
            var angleStep = 2.0f * Mathf.PI * vertexCountRatioIdentity * Mathf.Rad2Deg;
            var angle = 0.0f;

            var positions = new Vector3[segments + 1];
            // As a cross product with axis, the start direction is perpendicular to it; the random
            // vector moves the seam point between calls, and radius sets its length.
            var start = Vector3.Cross(axis, UnityEngine.Random.insideUnitSphere).normalized * radius;
            
            for (int i = 0; i <= segments; i++) 
            {
                var current = Quaternion.AngleAxis(angle, axis) * start;
                current += center;
                positions[i] = current;
                angle += angleStep;
            }

            Strip(positions, matrix);
        }

        private void Line(Vector3 start, Vector3 end, Matrix4x4 matrix)
        {
            LineDrawable drawable;
            drawable.Start = start;
            drawable.End = end;
            drawable.Color = _color;
            drawable.Matrix = matrix;

            _commands.Add(drawable);
        }

        private void Strip(Vector3[] vertices, Matrix4x4 matrix)
        {
            StripDrawable drawable;
            drawable.Vertices = vertices;
            drawable.Color = _color;
            drawable.Matrix = matrix;

            _commands.Add(drawable);
        }

        /// <summary>
        /// Converts position to screen space with Camera.main now, not when the label is drawn, and
        /// flips y because GUI rectangles measure from the top of the screen while
        /// WorldToScreenPoint measures from the bottom.
        /// </summary>
        private void Text(Vector3 position, string text)
        {
            var guiStyle = new GUIStyle
            {
                normal =
                {
                    textColor = _color
                },
                fontSize = 12
            };

            var toScreen = Camera.main.WorldToScreenPoint(position);
            _onGuiEvent += () => GUI.Label(new Rect(toScreen.x, Screen.height - toScreen.y, 1024, 64), text, guiStyle);
        }

        public void Ruler(Vector3 start, Vector3 end)
        {
            Ruler(start, end, 0.0f);
        }

        /// <summary>
        /// Local points are converted to world first and everything is queued with the identity
        /// matrix, so the ruler is drawn in world space under both coordinate systems.
        /// </summary>
        private void Ruler(Vector3 start, Vector3 end, float offset)
        {
            if (_coordinateSystem == CoordinateSystem.LOCAL)
            {
                start = transform.TransformPoint(start);
                end = transform.TransformPoint(end);
            }

            var delta = end - start;
            // Dropping z through Vector2 and rotating 90 degrees about Z gives a perpendicular in
            // the XY plane: delta (2, 0, 5) becomes (2, 0, 0) and then (0, 2, 0).
            var normal = Quaternion.AngleAxis(90.0f, Vector3.forward) * (Vector3)(Vector2)delta;
            // With offset 0, as passed by the public Ruler, the shift is zero and the ruler lies
            // on the measured points.
            normal = normal.normalized * offset;

            var middle = delta * 0.5f + start;
            var distance = delta.magnitude;
            // The distance is printed with two decimals, for example 1.5 as 1.50.
            var distanceText = $"{distance:0.00}";

            start += normal;
            end += normal;
            middle += normal;

            Line(start, end, Matrix4x4.identity);
            Text(middle, distanceText);

            // Four-segment circles of radius 0.05 mark each end with a small square.
            Circle(start, Vector3.forward, 0.05f, 4, Matrix4x4.identity);
            Circle(end, Vector3.forward, 0.05f, 4, Matrix4x4.identity);
        }

        private void OnGUI()
        {
            // GUI events arrive several times per frame; acting only on Repaint draws each label
            // once per repaint.
            if (Event.current.type != EventType.Repaint)
                return;

            _onGuiEvent?.Invoke();
        }
    }
}
