/*
 * Sets an interactable component's Interactable flag from the data of the current UI event. Both
 * paths assign it at once.
 */
using System;
using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class InteractableReactorData : ReactorData
	{
		public bool Interactable => m_interactable;

		[SerializeField]
		private bool m_interactable = true;
	}
	[AddComponentMenu("UI/Reactors/InteractableReactor")]
	public class InteractableReactor : UIEventReactor<InteractableReactorData, OblelinInteractable>, ISimpleReactor
	{
		public void SetState(UIEventData evtData)
		{
			var data = GetDataForEvent(evtData);
			// SetState and Apply write the same value; SetState just resolves the data from the
			// event first.
			Target.Interactable = data.Interactable;
		}

		protected override void Apply(InteractableReactorData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			Target.Interactable = data.Interactable;
		}
	}
}
