/*
 * A Graphic that skips all rebuild, dirty-marking, layout, material and geometry work and produces
 * no mesh, so it draws nothing while still being a Graphic that UI raycasts can hit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Graphic renders through a CanvasRenderer, so one is added with this component.
    /// </summary>
    [RequireComponent(typeof(CanvasRenderer))]
    public class RaycastTarget : Graphic
    {
        protected RaycastTarget()
        {
        }
        #region optimize_by_only_using_raycasts

        public override void SetAllDirty()
        {
        }

        public override void Rebuild(CanvasUpdate update)
        {
        }

        public override void LayoutComplete()
        {
        }

        public override void GraphicUpdateComplete()
        {
        }

        public override void SetNativeSize()
        {
        }

        protected override void OnRectTransformDimensionsChange()
        {
        }

        protected override void OnDidApplyAnimationProperties()
        {
        }

        protected override void UpdateMaterial()
        {
        }

        protected override void UpdateGeometry()
        {
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Clearing the vertex helper leaves the mesh empty whenever population still runs.
            vh.Clear();
        }

        #endregion
    }
}
