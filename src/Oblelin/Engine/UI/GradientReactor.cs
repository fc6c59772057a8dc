/*
 * Drives an Image's colour through a gradient on UI events and keeps at most one running tween.
 * Starting a new state or disabling the component completes and kills the old tween first, so it
 * never fights the new one. Instant changes jump to the gradient's final colour. Animated ones
 * hand a completion task to the caller's animation process.
 */
using System;
using System.Threading;
using DG.Tweening;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class GradientTween : ReactorData
	{
		[SerializeField]
		[PreviouslySerializedAs("Color")]
		private Gradient m_color;

		[PreviouslySerializedAs("Parameter")]
		[SerializeField]
		private TweenParameter m_tweenParameter;

		public Gradient Color
		{
			get
			{
				return m_color;
			}
		}

		public TweenParameter Parameter
		{
			get
			{
				return m_tweenParameter;
			}
		}
	}
	[AddComponentMenu("UI/Reactors/Gradient Reactor")]
	public class GradientReactor : UIEventReactor<GradientTween, Image>, ITweenReactor
	{
		/// <summary>
		/// The tween started by the last animated Apply. OnDisable and the next Apply both use it
		/// to stop that tween.
		/// </summary>
		private Tween m_currentTween;

		protected override void OnDisable()
		{
			base.OnDisable();
			if (m_currentTween != null)
			{
				// Passing true completes the tween before killing it, so the image is left at the
				// tween's end colour rather than partway through.
				m_currentTween.Kill(true);
			}
			m_currentTween = null;
		}

		private Tween BuildTweenFromData(GradientTween data)
		{
			// DOGradientColor returns a sequence that steps through the gradient's colour keys
			// over the given duration.
			Sequence sequence = Target.DOGradientColor(data.Color, data.Parameter.Duration);
			data.Parameter.ApplyTo(sequence);
			return sequence;
		}

		protected override void Apply(GradientTween data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			if (m_currentTween != null)
			{
				m_currentTween.Kill(true);
			}
			if (instant)
			{
				Color color = Target.color;
				// Evaluating at 1 takes the gradient's last colour. Only red, green and blue are
				// copied, so the image keeps its current alpha.
				Color color2 = data.Color.Evaluate(1f);
				color.r = color2.r;
				color.g = color2.g;
				color.b = color2.b;
				Target.color = color;
			}
			else
			{
				m_currentTween = BuildTweenFromData(data);
				// Adds a task that waits for this tween to finish, so the caller can await every
				// reactor's animation together.
				process.Add(UITaskUtils.WaitForCompletion(m_currentTween, cancellationToken, true));
			}
		}

		public Tween GetTweenForEvent(UIEventData evtData)
		{
			// Builds a new tween without storing or starting it in m_currentTween, so the caller
			// owns and controls it.
			return BuildTweenFromData(GetDataForEvent(evtData));
		}
	}
}
