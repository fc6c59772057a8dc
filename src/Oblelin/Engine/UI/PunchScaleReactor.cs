/*
 * Plays a punch-scale effect on a Transform for UI events and keeps one current tween. The data
 * carries the punch amount, shake settings, tween parameters and the base scale. Each tween resets
 * localScale to that base when it starts, is killed, or completes, so scale cannot drift after
 * repeated or cut-off punches. Apply first completes and kills any running punch. It then starts a
 * new one only for an animated transition with positive duration, and hands its completion task to
 * the caller's process. Instant transitions never punch at all.
 */
using System;
using System.Threading;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class PunchScaleData : ReactorData
	{
		[SerializeField]
		private Vector3 m_punchScale = Vector3.one;

		[SerializeField]
		private Vector3 m_originalScale = Vector3.one;

		[SerializeField]
		private int m_vibrato = 2;

		[SerializeField]
		private float m_elasticity = 1f;

		[SerializeField]
		private TweenParameter m_tweenParameter;

		public Vector3 PunchScale
		{
			get
			{
				return m_punchScale;
			}
		}

		public Vector3 OriginalScale
		{
			get
			{
				return m_originalScale;
			}
		}

		public int Vibrato
		{
			get
			{
				return m_vibrato;
			}
		}

		public float Elasticity
		{
			get
			{
				return m_elasticity;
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
	[AddComponentMenu("UI/Reactors/Punch Scale Reactor")]
	public class PunchScaleReactor : UIEventReactor<PunchScaleData, Transform>, ITweenReactor
	{
		/// <summary>
		/// The punch started by the last Apply. It is killed on disable and before the next punch.
		/// </summary>
		private Tween m_currentTween;

		protected override void OnDisable()
		{
			base.OnDisable();
			// Killing with complete set to true fires the kill and completion callbacks, so the
			// scale returns to OriginalScale.
			if (m_currentTween != null)
			{
				m_currentTween.Kill(true);
			}
			m_currentTween = null;
		}

		private Tween BuildTweenFromData(PunchScaleData data)
		{
			// DOPunchScale moves the scale around its current value by PunchScale, with Vibrato
			// shakes and Elasticity setting how far it rebounds.
			Tween tween = Target.DOPunchScale(data.PunchScale, data.Parameter.Duration, data.Vibrato, data.Elasticity);
			tween.OnStart(delegate {
				// Snaps to the base scale as playback begins. A punch that starts on a transform
				// left mid-shake then still begins from the right scale.
				Target.localScale = data.OriginalScale;
			});
			tween.OnKill(delegate {
				Target.localScale = data.OriginalScale;
			});
			tween.OnComplete(delegate {
				Target.localScale = data.OriginalScale;
			});
			data.Parameter.ApplyTo(tween);
			return tween;
		}

		public Tween GetTweenForEvent(UIEventData evtData)
		{
			return BuildTweenFromData(GetDataForEvent(evtData));
		}

		protected override void Apply(PunchScaleData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			if (m_currentTween != null)
			{
				m_currentTween.Kill(true);
			}
			// A zero or negative duration means no punch. The earlier kill has still reset the
			// scale.
			if (instant || data.Parameter.Duration <= 0f)
			{
				return;
			}
			m_currentTween = BuildTweenFromData(data);
			// The caller's animation process waits on this task, and the token can cut the wait
			// short.
			process.Add(UITaskUtils.WaitForCompletion(m_currentTween, cancellationToken, true));
		}
	}
}
