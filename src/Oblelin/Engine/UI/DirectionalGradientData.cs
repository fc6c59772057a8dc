/*
 * Builds tweens and instant assignments for a directional-gradient UI component. One serialized
 * set of endpoints and gradient drives both paths. Get runs three tweens side by side: endpoint A
 * to the origin, endpoint B to the destination, and the gradient colours. ApplyInstant writes the
 * same values at once.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class DirectionalGradientData : TweenReactorData<UIDirectionalGradient>
	{
		[SerializeField]
		private Gradient m_gradient;

		[SerializeField]
		private Vector2 m_origin;

		[SerializeField]
		private Vector2 m_destination;

		public override Tween Get(UIDirectionalGradient target)
		{
			// Every sub-tween gets the same duration and parameter so the three finish together.
			Tween tween = DOTween.To(() => target.A, delegate(Vector2 value)
			{
				target.A = value;
			}, m_origin, m_parameter.Duration).ApplyParameter(m_parameter);
			Tween tween2 = DOTween.To(() => target.B, delegate(Vector2 value)
			{
				target.B = value;
			}, m_destination, m_parameter.Duration).ApplyParameter(m_parameter);
			Tween tween3 = target.TweenGradient(m_gradient, m_parameter.Duration).ApplyParameter(m_parameter);
			// Append starts the sequence with the A tween, and Join makes B and the gradient tween
			// start at the same moment instead of one after another.
			return DOTween.Sequence().Append(tween).Join(tween2)
				.Join(tween3);
		}

		public void ApplyInstant(UIDirectionalGradient target)
		{
			target.A = m_origin;
			target.B = m_destination;
			target.Gradient = m_gradient;
			// The instant path also resets Lerper to 0, which the tweened path leaves as it is.
			target.Lerper = 0f;
		}
	}
}
