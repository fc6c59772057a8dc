/*
 * Swaps the primary and secondary gradients of a gradient component when a UI event state is
 * chosen. There is no animation, so the instant and animated paths do the same thing.
 */
using System;
using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class GradientColorsReactorData : ReactorData
	{
		[SerializeField]
		private Gradient m_primary;

		[SerializeField]
		private Gradient m_secondary;

		/// <summary>
		/// Assigns references to the serialized gradients, so later edits to those gradient objects
		/// affect this component too.
		/// </summary>
		public void Apply(UIGradientBase gradient)
		{
			gradient.Gradient = m_primary;
			gradient.SecondaryGradient = m_secondary;
		}
	}
	public class GradientColorsReactor : UIEventReactor<GradientColorsReactorData, UIGradientBase>, ISimpleReactor
	{
		public void SetState(UIEventData evtData)
		{
			GetDataForEvent(evtData).Apply(Target);
		}

		/// <summary>
		/// Ignores instant, the process and the token, because the assignment finishes at once and
		/// never needs waiting on.
		/// </summary>
		protected override void Apply(GradientColorsReactorData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			data.Apply(Target);
		}
	}
}
