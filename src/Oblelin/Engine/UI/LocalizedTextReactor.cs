/*
 * Swaps the term shown by an I2 Localization component when a UI event state changes. Both paths
 * assign it at once.
 */
using System;
using System.Threading;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class LocalizationReactorData : ReactorData
	{
		[SerializeField]
		private LocalizedString m_string;

		public LocalizedString String
		{
			get
			{
				return m_string;
			}
		}
	}
	public class LocalizeReactor : UIEventReactor<LocalizationReactorData, Localize>, ISimpleReactor
	{
		public void SetState(UIEventData evtData)
		{
			// The Localize component looks up the string for the current language itself, so only
			// the term is passed on.
			Target.SetLocalizedString(GetDataForEvent(evtData).String);
		}

		protected override void Apply(LocalizationReactorData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			Target.SetLocalizedString(data.String);
		}
	}
}
