/*
 * Shows a scrollable grid of list items while creating instances only for cells inside this
 * component's rect. Setup stores the list, prepares an ElementInstanceViewport that calls back
 * into CreateInstance, then builds. Build derives the grid's column and row counts, clamps the
 * scroll Position, and turns it into a first visible cell, a sub-cell offset and a visible cell
 * count. It hands that window to the viewport, then places each instance the viewport yields,
 * measured from the configured start corner. Setting GridPosition or resizing the rect builds
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[RequireComponent(typeof(RectMask2D))]
	public class ElementPartialView : UIBehaviour, IUIElementListView
	{
		[SerializeField] private RectTransform m_grid;

		private IUIElementList m_list;
		
		[SerializeField] private LayoutData m_layout;

		/// <summary>
		/// Scroll offset in pixels from the start corner. Writing this field directly does not
		/// rebuild; the GridPosition setter does.
		/// </summary>
		[SerializeField] public Vector2 Position;
		
		private ElementInstanceViewport m_instanceViewport;
		
		private RectTransform RectTransform => (RectTransform)transform;
		
		public Vector2 GridPosition
		{
			get => Position;
			set
			{
				Position = value;
				Build();
			}
		}
		
		private int ItemCount => m_list.Count;

		public void Setup(IUIElementList list)
		{
			m_list = list;
			// A second Setup reuses the existing viewport and calls Clear on it instead of
			// creating another one.
			if (m_instanceViewport != null)
				m_instanceViewport.Clear();
			else
				m_instanceViewport = new ElementInstanceViewport(CreateInstance);
			Build();
		}

		protected override void Awake()
		{
			base.Awake();
			// When no grid is assigned, one is created under this object, stretched to fill it,
			// and used as the parent of every instance.
			if (m_grid == null)
			{
				m_grid = new GameObject("Grid").AddComponent<RectTransform>();
				m_grid.SetParent(transform, false);
				m_grid.StretchToFillParent();
			}
		}

		/// <summary>
		/// Anchor and pivot of the grid match the start corner, so the offset written to
		/// anchoredPosition moves it relative to that corner.
		/// </summary>
		private void SetupGridTransform()
		{
			switch (m_layout.StartCorner)
			{
				case Corner.UpperLeft:
					m_grid.SetAnchor(UIUtility.UIOffsetType.TopLeft);
					m_grid.SetPivot(UIUtility.UIOffsetType.TopLeft);
					break;
				case Corner.BottomLeft:
					m_grid.SetAnchor(UIUtility.UIOffsetType.BottomLeft);
					m_grid.SetPivot(UIUtility.UIOffsetType.BottomLeft);
					break;
				case Corner.UpperRight:
					m_grid.SetAnchor(UIUtility.UIOffsetType.TopRight);
					m_grid.SetPivot(UIUtility.UIOffsetType.TopRight);
					break;
				case Corner.BottomRight:
					m_grid.SetAnchor(UIUtility.UIOffsetType.BottomRight);
					m_grid.SetPivot(UIUtility.UIOffsetType.BottomRight);
					break;
			}
		}

		private void Build()
		{
			// Calls made before Setup, such as a resize or a GridPosition write, do nothing.
			if (m_list == null)
				return;
			
			SetupGridTransform();

			var gridsize = CalculateGridSize();
			// Item size plus spacing is the pitch between neighbouring cells, used for every clamp
			// and index below.
			var itemSize = GetItemSize() + m_layout.Spacing;
			var size = RectTransform.rect.size;
			
			// The maximum scroll is total content minus visible size plus padding. Example: pitch
			// 110, 10 columns, width 300, padding 10 and 10 gives 1100 - 300 + 20 = 820. Content
			// smaller than the rect clamps to 0.
			Position.x = Mathf.Clamp(Position.x, 0, Mathf.Max(0f, itemSize.x * gridsize.x - size.x + m_layout.Padding.left + m_layout.Padding.right));
			Position.y = Mathf.Clamp(Position.y, 0, Mathf.Max(0f, itemSize.y * gridsize.y - size.y + m_layout.Padding.top + m_layout.Padding.bottom));
			
			// Remainder inside one cell. Example: Position.x 250 with pitch 110 gives offset 30
			// and, below, start column 2.
			var gridOffset = new Vector2(Position.x % itemSize.x,Position.y % itemSize.y);
			if (m_layout.StartCorner == Corner.UpperLeft || m_layout.StartCorner == Corner.UpperRight)
				gridOffset.y *= -1f;
			if (m_layout.StartCorner == Corner.UpperRight || m_layout.StartCorner == Corner.BottomRight)
				gridOffset.x *= -1f;
			
			var startIndex = Vector2Int.FloorToInt(Position / itemSize);
			// The extra one covers a partly visible cell at each edge. Example: width 300 over
			// pitch 110 is 2.73, plus 1 rounds up to 4 columns; the result is capped by the grid
			// size.
			var requiredCount = Vector2Int.CeilToInt(size / itemSize + Vector2.one);
			requiredCount.x = Mathf.Min(requiredCount.x, gridsize.x);
			requiredCount.y = Mathf.Min(requiredCount.y, gridsize.y);

			m_grid.anchoredPosition = -gridOffset;
			
			m_instanceViewport.SetViewport(new RectInt(startIndex.x,startIndex.y,requiredCount.x,requiredCount.y), gridsize, m_layout.StartAxis == Axis.Vertical, m_list.Count);
			foreach (var (i, instance) in m_instanceViewport)
			{
				// Horizontal start axis fills rows first (column = i % columns, row = i /
				// columns), vertical fills columns first (column = i / rows, row = i % rows).
				// Example: i = 7 with 3 columns horizontal gives (1, 2). Subtracting startIndex
				// puts the first visible cell at the origin.
				var indexer = new Vector2(m_layout.StartAxis == Axis.Horizontal ? i % gridsize.x : i / gridsize.y,
					m_layout.StartAxis == Axis.Horizontal ? i / gridsize.x : i % gridsize.y) - startIndex;
				var gridPos = indexer * itemSize;
				
				switch (m_layout.StartCorner)
				{
					// Each case anchors the instance at the start corner, negates the axes that
					// run away from that corner, and moves it inward by the padding on that
					// corner's sides.
					case Corner.UpperLeft:
						instance.RectTransform.SetAnchor(UIUtility.UIOffsetType.TopLeft);
						instance.RectTransform.SetPivot(UIUtility.UIOffsetType.TopLeft);
						gridPos.y *= -1;
						gridPos.x += m_layout.Padding.left;
						gridPos.y -= m_layout.Padding.top;
						break;
					case Corner.BottomLeft:
						instance.RectTransform.SetAnchor(UIUtility.UIOffsetType.BottomLeft);
						instance.RectTransform.SetPivot(UIUtility.UIOffsetType.BottomLeft);
						gridPos.x += m_layout.Padding.left;
						gridPos.y += m_layout.Padding.bottom;
						break;
					case Corner.UpperRight:
						instance.RectTransform.SetAnchor(UIUtility.UIOffsetType.TopRight);
						instance.RectTransform.SetPivot(UIUtility.UIOffsetType.TopRight);
						gridPos *= -1f;
						gridPos.x -= m_layout.Padding.right;
						gridPos.y -= m_layout.Padding.top;
						break;
					case Corner.BottomRight:
						instance.RectTransform.SetAnchor(UIUtility.UIOffsetType.BottomRight);
						instance.RectTransform.SetPivot(UIUtility.UIOffsetType.BottomRight);
						gridPos.x *= -1f;
						gridPos.x -= m_layout.Padding.right;
						gridPos.y += m_layout.Padding.bottom;
						break;
				}
				
				instance.RectTransform.localPosition = gridPos;
			}
			
			m_grid.anchoredPosition = -gridOffset;
		}

		/// <summary>
		/// Factory handed to the viewport. The index is clamped into the list range, the instance
		/// is parented to the grid, and it is sized to CellSize when UseCellSize is on. Its anchor
		/// and pivot are reset later in Build.
		/// </summary>
		private IUIElementInstance CreateInstance(int index)
		{
			var itemSize = GetItemSize();
			index = Mathf.Clamp(index, 0, m_list.Count - 1);
			var instance = m_list[index].Create(m_grid);
			instance.RectTransform.SetAnchor(UIUtility.UIOffsetType.BottomLeft);
			instance.RectTransform.SetPivot(UIUtility.UIOffsetType.BottomLeft);
			
			if (m_layout.UseCellSize)
			{
				instance.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemSize.x);
				instance.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, itemSize.y);
			}
			
			return instance;

		}
		
		/// <summary>
		/// Returns columns in x and rows in y. Fixed counts divide the item count by
		/// ConstraintCount and round up; for example 3 columns and 10 items give (3, 4). Flexible
		/// fits as many cells along the start axis as the rect allows, ignoring padding; for
		/// example width 300, item 100 and spacing 10 give 2 columns, so 5 items need 3 rows.
		/// </summary>
		private Vector2Int CalculateGridSize()
		{
			var itemCount = ItemCount;
			switch (m_layout.Constraint)
			{
				case ConstraintType.FixedColumnCount:
					return new Vector2Int(m_layout.ConstraintCount, Mathf.CeilToInt((float)itemCount / m_layout.ConstraintCount));
				case ConstraintType.FixedRowCount:
					return new Vector2Int(Mathf.CeilToInt((float)itemCount / m_layout.ConstraintCount), m_layout.ConstraintCount);
				case ConstraintType.Flexible:
				default:
					var size = RectTransform.rect.size;
					var itemSize = GetItemSize();
					var gridCount = Vector2Int.zero;
					if (m_layout.StartAxis == Axis.Horizontal)
					{
						var count = Mathf.FloorToInt(size.x / (itemSize.x + m_layout.Spacing.x));
						gridCount.x = count;
						gridCount.y = Mathf.CeilToInt((float)ItemCount / count);
					}
					else
					{
						var count = Mathf.FloorToInt(size.y / (itemSize.y + m_layout.Spacing.y));
						gridCount.x = Mathf.CeilToInt((float)ItemCount / count);
						gridCount.y = count;
					}

					return gridCount;
			}
		}

		/// <summary>
		/// Uses the prefab rect's size unless UseCellSize is on or no list is set, in which case
		/// CellSize is used.
		/// </summary>
		private Vector2 GetItemSize()
		{
			if (!m_layout.UseCellSize && m_list != null)
				return m_list.PrefabRect.rect.size;

			return m_layout.CellSize;
		}
		
		/// <summary>
		/// Visible counts and flexible column counts depend on the rect size, so the grid is
		/// stretched again and the layout rebuilt.
		/// </summary>
		protected override void OnRectTransformDimensionsChange()
		{
			base.OnRectTransformDimensionsChange();
			m_grid.StretchToFillParent();
			Build();
		}

		private enum Axis
		{
			Horizontal, Vertical
		}
		
		private enum ConstraintType
		{
			Flexible, FixedColumnCount, FixedRowCount
		}
		
		private enum Corner
		{
			UpperLeft, BottomLeft, UpperRight, BottomRight
		}
		
		[Serializable]
		private struct LayoutData
		{
			public Vector2 Spacing;
			public RectOffset Padding;
			public Axis StartAxis;
			public Corner StartCorner;

			public bool UseCellSize;
			public Vector2 CellSize;
			
			public ConstraintType Constraint;
			/// <summary>
			/// The inspector keeps this at least 1, which the fixed-count divisions in
			/// CalculateGridSize rely on.
			/// </summary>
			[Min(1)] public int ConstraintCount;
		}
	}
}
