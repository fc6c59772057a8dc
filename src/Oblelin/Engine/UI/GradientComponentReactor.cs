/*
 * Blends a gradient component's Lerper value toward a stored target. Tweened transitions animate
 * the float from wherever it currently is; instant ones set it directly.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class GradientComponentReactorData : TweenReactorData<UIGradientBase>
	{
		[SerializeField]
		private float m_lerperValue;

		public float LerperValue
		{
			get
			{
				return m_lerperValue;
			}
		}

		public override Tween Get(UIGradientBase target)
		{
			// The getter and setter lambdas capture target, so each tween reads and writes that
			// component's Lerper on every update.
			return DOTween.To(() => target.Lerper, delegate(float v)
			{
				target.Lerper = v;
			}, m_lerperValue, m_parameter.Duration).ApplyParameter(m_parameter);
		}
	}
	public class GradientComponentReactor : TweenReactor<GradientComponentReactorData, UIGradientBase>
	{
		protected override void ApplyInstant(GradientComponentReactorData data)
		{
			// Uses the same target value the tween ends on.
			Target.Lerper = data.LerperValue;
		}
	}
}
