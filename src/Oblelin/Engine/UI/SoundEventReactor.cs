/*
 * Posts a Wwise audio event for UI event transitions, with an optional delay before it and a hold
 * after it. The posting runs as an async task added to the caller's animation process, so the
 * transition waits through both waits. Sounds go through the UI sound manager when there is one,
 * and otherwise play on this reactor's own GameObject. Instant transitions and some screen states
 * play nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Game.Cutscene;
using Oblelin.Game.UI;
using Oblelin.Game.UI.WorldMap;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class SoundEventReactorData : ReactorData
	{
		[SerializeField]
		private AK.Wwise.Event m_event;

		/// <summary>
		/// Seconds to wait before posting. A value close to zero skips the wait.
		/// </summary>
		[SerializeField]
		private float m_delay;

		/// <summary>
		/// Seconds to keep the task alive after posting, so the process waits for the sound even
		/// though posting returns at once.
		/// </summary>
		[SerializeField]
		private float m_duration;

		public AK.Wwise.Event Event
		{
			get
			{
				return m_event;
			}
		}

		public float Delay
		{
			get
			{
				return m_delay;
			}
		}

		public float Duration
		{
			get
			{
				return m_duration;
			}
		}
	}
	[AddComponentMenu("UI/Reactors/Sound Reactor")]
	public class SoundEventReactor : UIEventReactor<SoundEventReactorData, Transform>
	{
		[SerializeField]
		private bool m_whenVisible;

		protected override void Apply(SoundEventReactorData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			if (instant)
			{
				// Instant transitions never play a sound.
				return;
			}
			// With m_whenVisible set, the sound is skipped only when all three hold: no cutscene
			// UI is active, the loading screen is active, and the current screen is not the world
			// map.
			if (m_whenVisible && !MonoSingleton<CutsceneUIManager>.Instance.IsActive() && MonoSingleton<LoadingScreenManager>.Instance.IsActive() && !(MonoSingleton<UIManager>.Instance.CurrentScreen is WorldMapUI))
			{
				return;
			}
			process.Add(ApplyTask(data, cancellationToken));
		}

		private async Task ApplyTask(SoundEventReactorData data, CancellationToken cancellationToken)
		{
			// Mathf.Approximately treats tiny values as zero, so a delay like 0.000001 is skipped
			// entirely.
			if (!Mathf.Approximately(data.Delay, 0f))
			{
				await UITaskUtils.SecondsDelay(data.Delay, cancellationToken);
			}
			// The bool cast uses Unity's null check, so a destroyed manager instance also falls
			// back to posting on this object.
			if ((bool)MonoSingleton<UISoundManager>.Instance)
			{
				MonoSingleton<UISoundManager>.Instance.PostEvent(data.Event);
			}
			else
			{
				data.Event.Post(base.gameObject);
			}
			if (!Mathf.Approximately(0f, data.Duration))
			{
				// Cancelling the token stops this wait. The sound already posted keeps playing.
				await UITaskUtils.SecondsDelay(data.Duration, cancellationToken);
			}
		}
	}
}
