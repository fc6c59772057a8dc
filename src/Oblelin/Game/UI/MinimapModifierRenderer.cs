/*
 * Draws colored quads on the minimap for all registered MinimapModifier areas. Registration and
 * release update a static list shared by every renderer and raise a static event. Each enabled
 * renderer answers that event by marking its mesh dirty, and OnPopulateMesh rebuilds one quad per
 * modifier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class MinimapModifierRenderer : MaskableGraphic
    {
        [SerializeField] private MinimapUI m_minimap;
        
        private static List<MinimapModifierData> m_activeModifiers = new List<MinimapModifierData>();

        private static event Action m_onModifiersChanged;

        public static void RegisterModifier(MinimapModifierData modifier)
        {
            m_activeModifiers.Add(modifier);
            m_onModifiersChanged?.Invoke();
        }

        public static void ReleaseModifier(MinimapModifier source)
        {
            // Removes every entry registered by this source, including duplicates from repeated
            // enables.
            m_activeModifiers.RemoveAll(m => m.Source == source);
            m_onModifiersChanged?.Invoke();
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            m_onModifiersChanged += OnModifiersChanged;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_onModifiersChanged -= OnModifiersChanged;
        }

        private void OnModifiersChanged()
        {
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // The mesh is rebuilt from empty each time, which keeps vertex indices in line with
            // the modifier index.
            vh.Clear();
            int modifierCount = m_activeModifiers.Count;

            for (int i = 0; i < modifierCount; i++)
            {
                var modifier = m_activeModifiers[i];
                ComputePositions(modifier.Area, out var localLeftBottom, out var localRightBottom, 
                    out var localLeftTop, out var localRightTop);

                // Each corner goes through GetRectPosition on its own, so rotated colliders give
                // skewed quads.
                var leftBottom = m_minimap.GetRectPosition(localLeftBottom, out var valid);
                var rightBottom = m_minimap.GetRectPosition(localRightBottom, out valid);
                var rightTop = m_minimap.GetRectPosition(localRightTop, out valid);
                var leftTop = m_minimap.GetRectPosition(localLeftTop, out valid);

                vh.AddVert(new UIVertex()
                {
                    color = modifier.Color,
                    position = leftBottom,
                });
                vh.AddVert(new UIVertex()
                {
                    color = modifier.Color,
                    position = rightBottom,
                });
                vh.AddVert(new UIVertex()
                {
                    color = modifier.Color,
                    position = rightTop,
                });
                vh.AddVert(new UIVertex()
                {
                    color = modifier.Color,
                    position = leftTop,
                });

                // Each modifier adds exactly four vertices, so modifier 2 starts at index 8; the
                // two triangles split the quad along its bottom-left to top-right diagonal.
                int startIndex = i * 4;
                vh.AddTriangle(startIndex + 0, startIndex + 1, startIndex + 2);
                vh.AddTriangle(startIndex + 0, startIndex + 2, startIndex + 3);
            }
        }

        /// <summary>
        /// Returns the world corners of the collider's bottom-centered horizontal slice; a centered
        /// 4 by 2 box gives local corners at x ±2 and z ±1, y 0.
        /// </summary>
        public static void ComputePositions(BoxCollider collider, out Vector3 leftBottom, out Vector3 rightBottom, out Vector3 leftTop, out Vector3 rightTop)
        {
            var size = collider.size;
            leftBottom = collider.transform.TransformPoint(collider.center + new Vector3(-size.x / 2, 0, -size.z / 2));
            rightBottom = collider.transform.TransformPoint(collider.center + new Vector3(size.x / 2, 0, -size.z / 2));
            leftTop = collider.transform.TransformPoint(collider.center + new Vector3(-size.x / 2, 0, size.z / 2));
            rightTop = collider.transform.TransformPoint(collider.center + new Vector3(size.x / 2, 0, size.z / 2));
        }
    }
}
