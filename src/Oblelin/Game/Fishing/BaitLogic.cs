/*
 * Bait that, when a fish reaches it, plays a water splash effect and broadcasts a bait-triggered
 * event carrying that fish.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Fishing
{
	public class BaitLogic : MonoBehaviour
	{
		[SerializeField]
		private VisualEffect m_waterSplashVFX;

		public void TriggerBait(FishLogic fishLogic)
		{
			m_waterSplashVFX.Play();
			EventBus.Dispatch(FishingEvents.BAIT_TRIGGERED, fishLogic);
		}
	}
}
