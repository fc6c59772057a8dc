/*
 * Stacks its children vertically and lets the user drag elements of a list to reorder them. Setup
 * builds a ListViewModel whose elements are draggable, with this view as their drag data.
 * Begin-drag records the dragged index. Potential-drop events over this view move a proxy element
 * to the slot under the dragged element and remap the displayed indices. End-drag applies the move
 * to the list model, or to an override passed to Setup. m_draggedIndex and m_dropIndex carry state
 * across these events and are cleared when the drag ends. Layout is computed in the ILayoutGroup
 * and ILayoutElement callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	public class ReorderableListView : UIBehaviour, IDropHandler, IPotentialDropEnterHandler, IPotentialDropMoveHandler, IPotentialDropExitHandler, ILayoutGroup, ILayoutElement
	{
		[SerializeField]
		private UIUtility.UIOffsetType m_childAnchoring = UIUtility.UIOffsetType.TopLeft;

		[SerializeField]
		private ListView m_listView;

		[SerializeField]
		private RectTransform m_proxyElement;

		[SerializeField]
		private RectOffset m_padding;

		[SerializeField]
		private float m_spacing;

		public ListView ListView => m_listView;
		public float minWidth { get; private set; }
		public float preferredWidth { get; private set; }
		public float flexibleWidth { get; private set; }
		public float minHeight { get; private set; }
		public float preferredHeight { get; private set; }
		public float flexibleHeight { get; private set; }
		public int layoutPriority { get; private set; }

		private IListModel m_listModel;
		private IListViewModel m_listViewModel;
		private Action<int, int> m_reorderOverride;

		private int? m_draggedIndex;
		private int? m_dropIndex;

		/// <summary>
		/// Disposes any previous model and returns the new one. Only non-empty slots get the setup
		/// call and drag handlers. Each drag closure captures the index passed to that particular
		/// setup call.
		/// </summary>
		public ListViewModel<TPrefab, TData> Setup<TData, TPrefab>(IListModel<TData> listModel,
			TPrefab prefab, int emptyFill, Action<TPrefab, TData, int> setup, Action<int, int> reorderOverride = null)
			where TPrefab : Component
		{
			m_listViewModel?.Dispose();
			m_reorderOverride = reorderOverride;

			void SetupElement(TPrefab instance, int index, bool empty)
			{
				if (!empty)
				{
					setup(instance, listModel[index], index);

					// Passing this view as the drag data is what lets the drop handlers below
					// ignore drags that come from other lists.
					instance.transform.SetDraggable(this,
					onBegin: (transform, data) =>
					{
						OnBeginDragged(transform, index);
					},
					onEnd: (transform, data, dropped) =>
					{
						OnEndElement(index, dropped);
					});
				}
			}

			var list = new ListViewModel<TPrefab, TData>.Setup(SetupElement);
			var data = new ListViewModel<TPrefab, TData>.SetupData
			{
				Prefab = prefab,
				ListView = m_listView,
				List = listModel,
				EmptyFill = emptyFill,
				SetupFunc = list
			};

			var model = new ListViewModel<TPrefab, TData>(data);
			m_listViewModel = model;
			m_listModel = listModel;
			// The proxy stays hidden until a drag from this list enters the view.
			m_proxyElement.gameObject.SetActive(false);

			return model;
		}

		public void UpdateElement(int index)
		{
			m_listViewModel.Update(index);
		}

		/// <summary>
		/// Updates indices 0 to Count - 1 only, so empty-fill slots past the end of the model are
		/// not refreshed here.
		/// </summary>
		public void UpdateAll()
		{
			for (int i = 0; i < m_listModel.Count; i++)
			{
				m_listViewModel.Update(i);
			}
		}

		private void OnBeginDragged(Transform transform, int index)
		{
			m_draggedIndex = index;
		}

		private void OnEndElement(int index, bool dropped)
		{
			// If no drop position was computed, nothing is moved. In every case the proxy is
			// hidden and the identity mapping undoes the index shifting that SetProxy applied
			// during the drag.
			if (m_dropIndex.HasValue)
			{
				if (m_reorderOverride != null)
				{
					m_reorderOverride(index, m_dropIndex.Value);
				}
				else
				{
					m_listModel.Move(index, m_dropIndex.Value);
				}
			}

			m_proxyElement.gameObject.SetActive(false);
			m_listViewModel.SetIndexes(a => a);

			m_draggedIndex = null;
			m_dropIndex = null;
		}

		/// <summary>
		/// Walks the children from the top down. It returns a data index for the drop and a sibling
		/// index at which the proxy is placed.
		/// </summary>
		private (int dataIndex, int siblingIndex) GetPositionInList(Vector2 position)
		{
			RectTransform mask = (RectTransform)transform;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(mask,
				position, Engine.MonoSingleton<UIManager>.Instance.UICamera, out var localCursor);
			// Gives the cursor's distance below the top edge, less the top padding. Abs also folds
			// points above that line into positive distances.
			float currentRectY = Mathf.Abs(localCursor.y - mask.rect.height * (1 - mask.pivot.y) + m_padding.top);

			int dataIndex = 0;
			int siblingIndex = 0;
			float height = 0;
			for (int i = 0; i < mask.childCount; i++)
			{
				// Stopping at Count - 1 keeps the data index within the list's last element.
				if (dataIndex >= m_listModel.Count - 1)
				{
					break;
				}

				RectTransform child = (RectTransform)mask.GetChild(i);

				// Inactive children take no height, so only the sibling index moves past them.
				if (!child.gameObject.activeInHierarchy)
				{
					siblingIndex++;

					continue;
				}

				// Example: children 40 high with spacing 10, and the cursor 95 below. It passes
				// child 0 (95 > 40), then child 1 (95 > 50 + 40), then stops at child 2, giving
				// data index 2.
				if (currentRectY > height + child.rect.height)
				{
					siblingIndex++;
					dataIndex++;
					height += child.rect.height + m_spacing;
				}
				else
				{
					break;
				}
			}

			return (dataIndex, siblingIndex);
		}

		#region Event Listeners

		void IDropHandler.OnDrop(PointerEventData eventData)
		{
			// Only drags that began in this list are accepted. The reorder itself happens in the
			// element's end-drag callback.
			if (eventData.TryGetDraggable<ReorderableListView>(out var draggable) && draggable.Data == this)
			{
				m_proxyElement.gameObject.SetActive(false);

				draggable.Accept();
			}
		}

		void IPotentialDropEnterHandler.OnPotentialDropEnter(PointerEventData eventData)
		{
			if (eventData.TryGetDraggable<ReorderableListView>(out var draggable) && draggable.Data == this)
			{
				m_proxyElement.gameObject.SetActive(true);

				// The slot is found from the centre of the dragged element, not from the pointer
				// position.
				var (dataIndex, siblingIndex) = GetPositionInList(draggable
					.RectTransform.GetScreenOffset(UIUtility.UIOffsetType.Center));

				SetProxy(dataIndex, siblingIndex);
			}
		}

		void IPotentialDropMoveHandler.OnPotentialDropMove(PointerEventData eventData)
		{
			if (eventData.TryGetDraggable<ReorderableListView>(out var draggable) && draggable.Data == this)
			{
				var (dataIndex, siblingIndex) = GetPositionInList(draggable
					.RectTransform.GetScreenOffset(UIUtility.UIOffsetType.Center));
					
				SetProxy(dataIndex, siblingIndex);
			}
		}

		void IPotentialDropExitHandler.OnPotentialDropExit(PointerEventData eventData)
		{
			if (eventData.TryGetDraggable<ReorderableListView>(out var draggable) && draggable.Data == this)
			{
				// Leaving the view puts the proxy back at the dragged element's own index, so
				// m_dropIndex becomes that index. This relies on a begin-drag from this list
				// having set m_draggedIndex.
				SetProxy(m_draggedIndex.Value, m_draggedIndex.Value);
			}
		}

		#endregion

		private void SetProxy(int listIndex, int siblingIndex)
		{
			m_proxyElement.SetSiblingIndex(siblingIndex);

			m_dropIndex = listIndex;
			// The model re-maps every displayed index through DragIndex, so the elements shift
			// around the proxy.
			m_listViewModel.SetIndexes(ind => DragIndex(listIndex, ind));
			m_proxyElement.ISetup(new DataListIndex { Index = listIndex });
		}

		/// <summary>
		/// Maps a model index to its displayed position. The dragged element takes the proxy's
		/// slot, later elements close the gap it left, and those at or past the proxy move down
		/// one. Example with dragged 1 and proxy 3: 0→0, 1→3, 2→1, 3→2, 4→4.
		/// </summary>
		private int DragIndex(int proxyIndex, int index)
		{
			if (m_draggedIndex.HasValue && index == m_draggedIndex.Value)
			{
				return proxyIndex;
			}

			int i = index;

			if (m_draggedIndex.HasValue && index >= m_draggedIndex.Value)
			{
				i--;
			}

			if (i >= proxyIndex)
			{
				i++;
			}

			return i;
		}

		/// <summary>
		/// Width is left to each child's own size; only the vertical layout is done.
		/// </summary>
		public void SetLayoutHorizontal()
		{
		}

		/// <summary>
		/// Stacks active children that do not ignore layout, starting below the top padding. Each
		/// child is anchored and pivoted to m_childAnchoring first.
		/// </summary>
		public void SetLayoutVertical()
		{
			var mask = (RectTransform)transform;
			int count = transform.childCount;
			float y = 0;

			for (int i = 0; i < count; i++)
			{
				var rectTransform = (RectTransform)transform.GetChild(i);
				var ignorer = rectTransform.GetComponent<ILayoutIgnorer>();

				if (!rectTransform.gameObject.activeInHierarchy || (ignorer != null && ignorer.ignoreLayout))
				{
					continue;
				}

				rectTransform.SetAnchor(m_childAnchoring);
				rectTransform.SetPivot(m_childAnchoring);

				// Left-side anchorings are inset by the left padding and right-side ones by the
				// negative right padding. Any other anchoring gets x 0.
				var x = m_childAnchoring switch
				{
					UIUtility.UIOffsetType.TopLeft => m_padding.left,
					UIUtility.UIOffsetType.Left => m_padding.left,
					UIUtility.UIOffsetType.BottomLeft => m_padding.left,
					UIUtility.UIOffsetType.TopRight => -m_padding.right,
					UIUtility.UIOffsetType.Right => -m_padding.right,
					UIUtility.UIOffsetType.BottomRight => -m_padding.right,
					_ => 0f,
				};

				// With a top pivot the last term is zero, so the child's top edge sits padding.top
				// + y below its anchor.
				rectTransform.anchoredPosition = new Vector2(x, -m_padding.top - y - rectTransform.rect.height * (1f - rectTransform.pivot.y));

				y += rectTransform.rect.height + m_spacing;
			}

			// The total is every child's height and spacing, including the spacing after the last
			// child, plus the bottom padding.
			preferredHeight = minHeight = y + m_padding.bottom;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			SetDirty();
		}

		protected override void OnDidApplyAnimationProperties()
		{
			SetDirty();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			SetDirty();
		}

		private void OnTransformChildrenChanged()
		{
			SetDirty();
		}

		protected override void OnCanvasHierarchyChanged()
		{
			SetDirty();
		}

		protected void SetDirty()
		{
			if (!IsActive())
			{
				return;
			}

			// A rebuild cannot be requested while a layout rebuild is running, so in that case the
			// request is deferred one frame by the coroutine. An inactive view requests nothing.
			if (!CanvasUpdateRegistry.IsRebuildingLayout())
			{
				LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform);
			}
			else
			{
				StartCoroutine(DelayedSetDirty((RectTransform)transform));
			}
		}

		private IEnumerator DelayedSetDirty(RectTransform rectTransform)
		{
			yield return null;

			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}

		public void CalculateLayoutInputHorizontal()
		{
		}

		/// <summary>
		/// Counts all active children, including those that ignore layout, and writes the same
		/// height properties that SetLayoutVertical later overwrites.
		/// </summary>
		public void CalculateLayoutInputVertical()
		{
			var mask = (RectTransform)transform;
			int count = transform.childCount;
			float y = 0;

			for (int i = 0; i < count; i++)
			{
				var rectTransform = (RectTransform)transform.GetChild(i);

				if (!rectTransform.gameObject.activeInHierarchy)
				{
					continue;
				}

				y += rectTransform.rect.height + m_spacing;
			}

			minHeight = preferredHeight = y + m_padding.bottom;
		}
	}
}
