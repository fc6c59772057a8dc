/*
 * Plays a punch on a RectTransform's anchored position for UI events. DOTween's punch shakes the
 * rect around its start position by the stored offset, with the given vibrato and elasticity. The
 * instant path changes nothing.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class PunchAnchorPositionData : TweenReactorData<RectTransform>
	{

		[SerializeField]
		private Vector3 m_anchoredPosition;

		/// <summary>
		/// Vibrato is how many times the punch shakes. Elasticity, usually 0 to 1, controls how far
		/// it swings back past the start each time.
		/// </summary>
		[SerializeField]
		private int m_vibrato = 2;

		[SerializeField]
		private float m_elasticity = 1f;

		public bool IsValid
		{
			get
			{
				// True only for a positive duration. A zero or negative duration makes it false.
				return m_parameter.Duration > 0f;
			}
		}

		public override Tween Get(RectTransform target)
		{
			// The final false keeps snapping off, so positions are not rounded to whole units
			// during the punch.
			var tweenerCore = target.DOPunchAnchorPos(m_anchoredPosition, m_parameter.Duration, m_vibrato, m_elasticity, false);
			tweenerCore.ApplyParameter(m_parameter);

			return tweenerCore;
		}
	}
	[AddComponentMenu("UI/Reactors/Punch Anchor Position Reactor")]
	public class PunchAnchorPositionReactor : TweenReactor<PunchAnchorPositionData, RectTransform>, ITweenReactor
	{
		/// <summary>
		/// Left empty: an instant transition does not move the rect at all.
		/// </summary>
		protected override void ApplyInstant(PunchAnchorPositionData data)
		{
		}
	}
}
