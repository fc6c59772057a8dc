/*
 * Shows one element at a time inside a masked rect and swaps it with a sliding animation. Set
 * replaces the current element at once. Roll creates the new element just outside the rect on the
 * side given by direction and slides it to the centre, while the old one slides out the opposite
 * way. The old element is destroyed when the DOTween sequence completes. m_currentTween holds the
 * latest sequence, so a new roll can either finish it at once or queue behind it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[RequireComponent(typeof(RectMask2D))]
	public class RollingDisplay : MonoBehaviour
	{
		[SerializeField]
		private bool m_expandRect = true;

		[SerializeField]
		private float m_animationDuration;

		[SerializeField]
		private Ease m_animationEase;

		[SerializeField]
		private bool m_killTween = true;

		[SerializeField]
		private bool m_appendTween = true;

		[SerializeField]
		private RollingType m_rollingType;

		private IUIElementInstance m_current;
		private Sequence m_currentTween;

		public void Set<TProvider>(TProvider element)
			where TProvider : IUIElement
		{
			if (m_current != null)
			{
				m_current.Destroy();
			}

			m_current = element.Create(transform);
			SetupRectTransform(m_current.RectTransform);
			// Places the element at the rect's centre in local space.
			m_current.RectTransform.localPosition = ((RectTransform)transform).rect.center;
		}

		public void RollRight<TProvider>(TProvider element)
			where TProvider : IUIElement
		{
			Roll(element, Vector2.right, false);
		}

		public void RollLeft<TProvider>(TProvider element)
			where TProvider : IUIElement
		{
			// In Natural mode, elements rolled in from the left go behind the current one.
			// RollRight always puts the new element in front.
			Roll(element, Vector2.left, m_rollingType == RollingType.Natural);
		}

		public void Roll<TProvider>(TProvider element, Vector2 direction, bool behind)
			where TProvider : IUIElement
		{
			if (m_current == null)
			{
				Set(element);

				return;
			}

			// Kill(true) completes the old sequence first, so its OnComplete runs and destroys its
			// outgoing element.
			if (m_killTween && m_currentTween != null)
			{
				m_currentTween.Kill(true);
			}

			var current = element.Create(transform);
			var rectTransform = current.RectTransform;

			if (behind)
			{
				rectTransform.transform.SetAsFirstSibling();
			}

			SetupRectTransform(rectTransform);

			// The offset is half the sum of both sizes along direction, so the new element starts
			// just past the edge. A 200-wide display and element rolling right start at x 200, and
			// the old element ends at x -200.
			var offset = (((RectTransform)transform).rect.size + rectTransform.rect.size) / 2f * direction;
			rectTransform.localPosition = offset;

			var sequence = DOTween.Sequence();
			sequence.Append(rectTransform.DOLocalMove(Vector2.zero, m_animationDuration)
				.SetEase(m_animationEase));
			sequence.Join(m_current.RectTransform.DOLocalMove(-offset, m_animationDuration)
				.SetEase(m_animationEase));

			var previous = m_current;
			m_current = current;

			sequence.OnComplete(() =>
			{
				previous.Destroy();
			});

			// The reference is cleared only if no newer sequence has replaced it.
			sequence.OnKill(() =>
			{
				if (m_currentTween == sequence)
				{
					m_currentTween = null;
				}
			});

			// When appending, the new sequence waits paused. It starts from the running sequence's
			// completion, after that sequence's existing callback has run.
			if (m_currentTween != null && m_appendTween)
			{
				sequence.Pause();

				var previousOnComplete = m_currentTween.onComplete;

				m_currentTween.OnComplete(() =>
				{
					previousOnComplete?.Invoke();
					
					sequence.Play();
				});
			}
			else
			{
				sequence.Play();
			}

			// m_current already points at the new element, even while its tween is queued.
			m_currentTween = sequence;
		}

		private void SetupRectTransform(RectTransform rectTransform)
		{
			rectTransform.SetAnchor(UIUtility.UIOffsetType.Center);
			rectTransform.SetPivot(UIUtility.UIOffsetType.Center);

			if (m_expandRect)
			{
				var r = ((RectTransform)transform).rect;
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, r.width);
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, r.height);
			}
		}

		[System.Serializable]
		private enum RollingType
		{
			Natural,
			AlwaysFront
		}
	}
}
