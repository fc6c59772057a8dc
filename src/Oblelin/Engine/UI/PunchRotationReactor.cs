/*
 * Plays a punch rotation on a RectTransform for UI events. It uses DOTween's blendable variant, so
 * other rotation tweens running on the same transform add to it instead of overwriting it. Instant
 * transitions do nothing.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class PunchRotationData : TweenReactorData<RectTransform>
	{
		[SerializeField]
		private Vector3 m_punchRotate;

		[SerializeField]
		private int m_vibrato = 2;

		[SerializeField]
		private float m_elasticity = 1f;

		/// <summary>
		/// True only when the duration is positive. A zero or negative duration makes it false.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return m_parameter.Duration > 0f;
			}
		}

		public override Tween Get(RectTransform target)
		{
			// The punch rotation is an offset that the transform swings around and then returns
			// from, not an absolute angle.
			return target.DOBlendablePunchRotation(m_punchRotate, m_parameter.Duration, m_vibrato, m_elasticity).ApplyParameter(m_parameter);
		}
	}
	[AddComponentMenu("UI/Reactors/Punch Rotation Reactor")]
	public class PunchRotationReactor : TweenReactor<PunchRotationData, RectTransform>, ITweenReactor
	{
		/// <summary>
		/// Empty, so an instant transition leaves the rotation untouched.
		/// </summary>
		protected override void ApplyInstant(PunchRotationData data)
		{
		}
	}
}
