/*
 * Replaces an Image's sprite when a UI event state changes. Both paths assign it at once with no
 * animation.
 */
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class SpriteSwapReactorData : ReactorData
	{
		[SerializeField]
		private Sprite m_sprite;

		public Sprite Sprite { get { return m_sprite; } }
	}
	[AddComponentMenu("UI/Reactors/Sprite Swap Reactor")]
	public class SpriteSwapReactor : UIEventReactor<SpriteSwapReactorData, Image>, ISimpleReactor
	{
		public void SetState(UIEventData evtData)
		{
			// Takes the event's state data and assigns its sprite directly, so a null sprite
			// clears the image.
			Target.sprite = GetDataForEvent(evtData).Sprite;
		}

		protected override void Apply(SpriteSwapReactorData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			// Ignores instant, the process and the token, because the swap finishes at once.
			Target.sprite = data.Sprite;
		}
	}
}
