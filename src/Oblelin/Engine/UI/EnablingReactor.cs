/*
 * Turns Behaviour components on or off for each UI event state. Each state holds a list of
 * target/flag pairs, and applying a state writes each flag straight to its target's enabled
 * property. The reactor also reports every Behaviour it can touch, gathered from all states and
 * the default state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Playables;
using Object = UnityEngine.Object;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class EnablingData : ReactorData
	{
		[Serializable]
		private struct StateTuple
		{
			public Behaviour Target;

			public bool Active;
		}

		[SerializeField]
		private StateTuple[] m_states;

		public List<Object> GetTargets()
		{
			// Keeps the serialized order and any null or repeated entries, so a caller may see the
			// same component more than once.
			return new List<Object>(Array.ConvertAll(m_states, (StateTuple st) => st.Target));
		}

		internal void Validate(EnablingData other)
		{
			List<StateTuple> list = new List<StateTuple>();
			HashSet<Behaviour> hashSet = new HashSet<Behaviour>();
			StateTuple[] states = m_states;
			for (int i = 0; i < states.Length; i++)
			{
				list.Add(states[i]);
			}
			states = other.m_states;
			for (int i = 0; i < states.Length; i++)
			{
				StateTuple item = states[i];
				if (!hashSet.Contains(item.Target))
				{
					list.Add(item);
				}
			}
		}

		/// <summary>
		/// Every pair is written at once with no tweening, whatever instant says.
		/// </summary>
		public void Apply(bool instant)
		{
			StateTuple[] states = m_states;
			for (int i = 0; i < states.Length; i++)
			{
				StateTuple stateTuple = states[i];
				stateTuple.Target.enabled = stateTuple.Active;
			}
		}
	}
	public class EnablingReactor : UIEventReactor<EnablingData>, ISimpleReactor, ITargetsReactor
	{
		public Object[] Targets
		{
			get
			{
				// Returns null when m_states is null. Otherwise it joins the targets of every
				// state with those of DefaultValue, and Distinct drops components that appear in
				// more than one state.
				return m_states?.SelectMany((EnablingData st) => st.GetTargets()).Concat(DefaultValue.GetTargets()).Distinct().ToArray();
			}
		}

		public void SetState(UIEventData evtData)
		{
			EnablingData dataForEvent = GetDataForEvent(evtData);
			// Always applies at once, with no animation process or cancellation.
			dataForEvent.Apply(instant: true);
		}

		protected override void Apply(EnablingData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			data.Apply(instant);
		}
	}
}
