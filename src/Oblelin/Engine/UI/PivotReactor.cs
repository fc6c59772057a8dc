/*
 * Tweens a RectTransform's pivot toward a stored normalized pivot on UI events. The instant path
 * sets the same pivot directly.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class PivotTween : TweenReactorData<RectTransform>
	{
		[SerializeField]
		private Vector2 m_pivot;

		public Vector2 Pivot
		{
			get
			{
				return m_pivot;
			}
		}

		public override Tween Get(RectTransform target)
		{
			// Pivot values are normalized to the rect, so (0.5, 0.5) is the centre whatever its
			// size.
			var tweenerCore = target.DOPivot(m_pivot, m_parameter.Duration);
			m_parameter.ApplyTo(tweenerCore);
			return tweenerCore;
		}
	}
	[AddComponentMenu("UI/Reactors/Local Pivot Reactor")]
	public class PivotReactor : TweenReactor<PivotTween, RectTransform>, ITweenReactor
	{

		protected override void ApplyInstant(PivotTween data)
		{
			// Setting the pivot directly skips the tween's easing and loop settings.
			Target.pivot = data.Pivot;
		}
	}
}
