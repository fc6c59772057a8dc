/*
 * Moves a RectTransform's anchored position for UI events. Positions are given either in pixels or
 * as fractions of the rect's own size. The x and y fractions are multiplied by the rect's width
 * and height; z is never scaled. When looping, the tween first snaps to the start position so each
 * loop runs start to end.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class LocalMoveTween : TweenReactorData<RectTransform>
	{
		[SerializeField]
		private bool m_normalizedPosition;

		[SerializeField]
		private Vector3 m_position;

		[SerializeField]
		private Vector3 m_startPosition;

		public Vector3 GetFinalPosition(RectTransform target)
		{
			// Example: with normalizing on, (0.5, -1, 0) on a 200 by 100 rect becomes (100, -100,
			// 0).
			Vector3 position = m_position;
			if (m_normalizedPosition)
			{
				Rect rect = target.rect;
				position.x *= rect.width;
				position.y *= rect.height;
			}
			return position;
		}

		public override Tween Get(RectTransform target)
		{
			if (m_parameter.UseLoop)
			{
				// Setting the start position before the tween is built makes the tween's start
				// value this position, not the old one.
				target.anchoredPosition3D = GetStartPosition(target);
			}
			// The rect size is read now, so a later resize does not change the endpoint of a tween
			// already running.
			var tweenerCore = target.DOAnchorPos3D(GetFinalPosition(target), m_parameter.Duration);
			m_parameter.ApplyTo(tweenerCore);
			return tweenerCore;
		}

		private Vector3 GetStartPosition(RectTransform target)
		{
			Vector3 startPosition = m_startPosition;
			if (m_normalizedPosition)
			{
				Rect rect = target.rect;
				startPosition.x *= rect.width;
				startPosition.y *= rect.height;
			}
			return startPosition;
		}
	}
	[AddComponentMenu("UI/Reactors/Local Move Reactor")]
	public class LocalMoveReactor : TweenReactor<LocalMoveTween, RectTransform>, ITweenReactor
	{
		protected override void ApplyInstant(LocalMoveTween data)
		{
			// Assigns only x and y through anchoredPosition, so the instant path keeps the current
			// z.
			Target.anchoredPosition = data.GetFinalPosition(Target);
		}
	}
}
