/*
 * Resizes a GridLayoutGroup's cells so that a set number of columns and/or rows fills the
 * RectTransform. It recomputes on enable, on size changes and on canvas hierarchy changes, in edit
 * mode as well.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine
{
    [RequireComponent(typeof(UnityEngine.UI.GridLayoutGroup))]
    [ExecuteAlways]
    public class GridLayoutCellScaler : UIBehaviour
    {
        [SerializeField] private float m_columnCount = 1f;
        [SerializeField] private float m_rowCount = 1f;
        [SerializeField] private bool m_squareCell = true;

        protected override void OnRectTransformDimensionsChange()
        {
            Refresh();
        }

        protected override void OnCanvasHierarchyChanged()
        {
            Refresh();
        }

        private void Refresh()
        {
            var rectTransform = GetComponent<RectTransform>();
            var layout = GetComponent<UnityEngine.UI.GridLayoutGroup>();

            // Each cell gets its share of the rect less one spacing: for example, width 300 over 3
            // columns with spacing 10 gives 90. A count of zero or less divides by 1 here, and the
            // branches below then handle that axis differently.
            float cellSizeX = rectTransform.rect.width / (m_columnCount > 0f ? m_columnCount : 1f) - layout.spacing.x;
            float cellSizeY = rectTransform.rect.height / (m_rowCount > 0f ? m_rowCount : 1f) - layout.spacing.y;

            // With only one count set, the other axis copies it when m_squareCell is true and
            // otherwise keeps its current size. With neither count set, the cell size is left
            // unchanged.
            if (m_columnCount > 0f && m_rowCount > 0f)
                layout.cellSize = new Vector2(cellSizeX, cellSizeY);
            else if (m_columnCount > 0f)
                layout.cellSize = new Vector2(cellSizeX, m_squareCell ? cellSizeX : layout.cellSize.y);
            else if (m_rowCount > 0f)
                layout.cellSize = new Vector2(m_squareCell ? cellSizeY: layout.cellSize.x, cellSizeY);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Refresh();
        }
    }
}
