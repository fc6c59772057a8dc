using System.Collections.Generic;
using System.Linq;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Oblelin.Game.UI;

namespace Oblelin.Engine.UI
{
	/// <summary>
	/// Explicit per-direction targets, consulted only in Explicit mode. An unset direction yields
	/// null.
	/// </summary>
	[Serializable]
	public struct Navigation
	{
		public NavigationTarget Left, Right, Up, Down;

		public NavigationTarget GetForDirection(MoveDirection direction)
		{
			return direction switch
			{
				MoveDirection.Left => Left,
				MoveDirection.Up => Up,
				MoveDirection.Right => Right,
				MoveDirection.Down => Down,
				_ => null
			};
		}
	}

	[SelectionBase, RequireComponent(typeof(UIEventDispatcher))]
	[AddComponentMenu("UI/Oblelin/Navigation Target"), DisallowMultipleComponent, ExecuteAlways]
	public class NavigationTarget : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, IUIBuiltinEventProvider
	{
		public enum NavigationMode
		{
			None = 0,
			Horizontal = 1,
			Vertical = 2,
			Automatic = 3,
			Explicit = 4
		}

		[SerializeField]
		private NavigationMode m_mode;

		[SerializeField]
		private Navigation m_navigation;

		[SerializeField]
		private UIEventDispatcher m_dispatcher;
		UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

		protected override void OnEnable()
		{
			m_allTargets.Add(this);

			if (Application.IsPlaying(this))
			{
				if (m_dispatcher == null)
				{
					m_dispatcher = GetComponent<UIEventDispatcher>();
				}

				// A target that is already selected when enabled gets its selected state pushed
				// instantly.
				if (Application.isPlaying && UnityEngine.EventSystems.EventSystem.current != null && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == gameObject)
				{
					m_dispatcher.Dispatch(UIEvent.NavigationSelected, true, true);
				}

				// Clears any leftover highlight when the target reappears.
				m_dispatcher.Dispatch(UIEvent.Highlight, false, true);
			}
		}

		protected override void OnDisable()
		{
			m_allTargets.Remove(this);

			if (Application.IsPlaying(this) && UnityEngine.EventSystems.EventSystem.current != null && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == gameObject)
			{
				// Disabling the selected target clears the selection so navigation does not rest
				// on a hidden object.
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

				m_dispatcher.Dispatch(UIEvent.NavigationSelected, false, true);
			}

			// The dispatcher may be unassigned in edit mode, hence the null check.
			m_dispatcher?.Dispatch(UIEvent.Highlight, false, true);
		}

		public void OnMove(AxisEventData eventData)
		{
			var target = GetTarget(eventData.moveDir);

			// Without a target the selection stays where it is.
			if (target != null)
			{
				UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(target.gameObject);
			}
		}

		private Vector3 DirectionToWorldVector(MoveDirection direction)
		{
			return direction switch
			{
				MoveDirection.Left => Vector3.left,
				MoveDirection.Up => Vector3.up,
				MoveDirection.Right => Vector3.right,
				MoveDirection.Down => Vector3.down,
				_ => Vector3.zero
			};
		}

		/// <summary>
		/// Horizontal and Vertical answer only along their own axis. None always yields null.
		/// </summary>
		public NavigationTarget GetTarget(MoveDirection direction)
		{
			var dir = DirectionToWorldVector(direction);

			switch (m_mode)
			{
				case NavigationMode.Automatic:
					return FindSelectable(dir);
				case NavigationMode.Horizontal:
					if (direction == MoveDirection.Left || direction == MoveDirection.Right)
					{
						return FindSelectable(dir);
					}

					break;
				case NavigationMode.Vertical:
					if (direction == MoveDirection.Up || direction == MoveDirection.Down)
					{
						return FindSelectable(dir);
					}

					break;
				case NavigationMode.Explicit:
					return m_navigation.GetForDirection(direction);
			}

			return null;
		}

		public NavigationTarget FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			// Converts to local space so the edge point respects this target's rotation.
			Vector3 localDir = Quaternion.Inverse(transform.rotation) * dir;
			Vector3 pos = transform.TransformPoint(GetPointOnRectEdge(transform as RectTransform, localDir));

			float maxScore = Mathf.NegativeInfinity;
			NavigationTarget bestPick = null;
			for (int i = 0; i < m_allTargets.Count; ++i)
			{
				var sel = m_allTargets[i];

				// Targets in None mode are never chosen as destinations.
				if (sel == this || sel == null || sel.m_mode == NavigationMode.None)
				{
					continue;
				}

				var selRect = sel.transform as RectTransform;
				Vector3 selCenter = selRect != null ? (Vector3)selRect.rect.center : Vector3.zero;
				Vector3 myVector = sel.transform.TransformPoint(selCenter) - pos;

				// Value that is the distance out along the direction.
				float dot = Vector3.Dot(dir, myVector);

				// Skip elements that are in the wrong direction or which have zero distance.
				// This also ensures that the scoring formula below will not have a division by zero error.
				if (dot <= 0)
					continue;

				// This scoring function has two priorities:
				// - Score higher for positions that are closer.
				// - Score higher for positions that are located in the right direction.
				// This scoring function combines both of these criteria.
				// It can be seen as this:
				//   Dot (dir, myVector.normalized) / myVector.magnitude
				// The first part equals 1 if the direction of myVector is the same as dir, and 0 if it's orthogonal.
				// The second part scores lower the greater the distance is by dividing by the distance.
				// The formula below is equivalent but more optimized.
				//
				// If a given score is chosen, the positions that evaluate to that score will form a circle
				// that touches pos and whose center is located along dir. A way to visualize the resulting functionality is this:
				// From the position pos, blow up a circular balloon so it grows in the direction of dir.
				// The first Selectable whose center the circular balloon touches is the one that's chosen.
				float score = dot / myVector.sqrMagnitude;

				if (score > maxScore)
				{
					maxScore = score;
					bestPick = sel;
				}
			}

			return bestPick;
		}

		private static Vector3 GetPointOnRectEdge(RectTransform rect, Vector2 dir)
		{
			if (rect == null)
				return Vector3.zero;
			// Scales dir so its largest component is 1, putting it on the rect edge: (0.7, 0.7)
			// becomes (1, 1), a corner.
			if (dir != Vector2.zero)
				dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
			// For a 200x100 rect centred at 0 and dir (1, 0), the result is (100, 0), the midpoint
			// of the right edge.
			dir = rect.rect.center + Vector2.Scale(rect.rect.size, dir * 0.5f);
			return dir;
		}

		public void OnDeselect(BaseEventData eventData)
		{
			m_dispatcher.Dispatch(UIEvent.NavigationSelected, false, false);
		}

		public void OnSelect(BaseEventData eventData)
		{
			m_dispatcher.Dispatch(UIEvent.NavigationSelected, true, false);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// No hover highlight while something is being dragged.
			if (!OblelinInputModule.IsDragging)
			{
				m_dispatcher.Dispatch(UIEvent.Highlight, true, false);
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			m_dispatcher.Dispatch(UIEvent.Highlight, false, false);
		}

		/// <summary>
		/// Static and shared by every scene, filled from OnEnable and emptied from OnDisable.
		/// </summary>
		private static List<NavigationTarget> m_allTargets = new List<NavigationTarget>();
		public static IReadOnlyList<NavigationTarget> All => m_allTargets;

		public UIEvent BuiltInEvents => UIEvent.Highlight | UIEvent.NavigationSelected;
		public Type AdditionalEvents => null;
	}
}
