/*
 * Switches GameObjects on or off in response to UI events. Each ActivationData holds serialized
 * target/active pairs. Initialize merges these pairs with the reactor's DefaultValue into
 * m_finalStates, and an event's own entry wins wherever both list the same target. Apply then sets
 * each listed target's active flag. ActivationReactor runs that merge once, lazily, on the first
 * SetState or Apply call, and then applies the data chosen for the event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public class ActivationData : ReactorData
    {
        [System.Serializable]
        private struct StateTuple
        {
            public GameObject Target;
            public bool Active;
        }

        [SerializeField] private StateTuple[] m_states;
        /// <summary>
        /// Merged list built by Initialize and read by Apply. It stays empty until Initialize runs,
        /// so Apply does nothing before then.
        /// </summary>
        private List<StateTuple> m_finalStates = new List<StateTuple>(10);


        public List<GameObject> GetTargets()
        {
            var targets = new List<GameObject>();
            foreach (var state in m_states)
            {
                targets.Add(state.Target);
            }
            return targets;
        }

        /// <summary>
        /// Static scratch set of the targets this data lists itself. Every Initialize clears it
        /// first, so its contents only matter during that call.
        /// </summary>
        private static HashSet<GameObject> s_objectCache = new HashSet<GameObject>();
        public void Initialize(ActivationData defaultState = null)
        {
            s_objectCache.Clear();
            m_finalStates.Clear();

            if (m_states == null)
            {
                return;
            }
            var count = m_states.Length;
            for (int i = 0; i < count; i++)
            {
                m_finalStates.Add(m_states[i]);
                s_objectCache.Add(m_states[i].Target);
            }
            if (defaultState == null)
            {
                return;
            }
            // Default entries are appended only for targets this data does not mention. For
            // example, own states {A:on} with defaults {A:off, B:off} give {A:on, B:off}.
            count = defaultState.m_states.Length;
            for (int i = 0; i < count; i++)
            {
                if (!s_objectCache.Contains(defaultState.m_states[i].Target))
                {
                    m_finalStates.Add(defaultState.m_states[i]);
                }
            }
        }

        public void Apply()
        {
            for (int i = m_finalStates.Count, j = 0; j < i; j++)
            {
                var tuple = m_finalStates[j];
                // SetActive is only called when the flag actually differs, so targets already in
                // the right state are left untouched.
                if (tuple.Target.activeSelf != tuple.Active)
                {
                    tuple.Target.SetActive(tuple.Active);
                }
            }
        }
    }

    public class ActivationReactor : UIEventReactor<ActivationData>, ISimpleReactor, ITargetsReactor
    {
        public Object[] Targets
        {
            get
            {
                return m_states.SelectMany(x => x.GetTargets()).Concat(DefaultValue.GetTargets()).Distinct().ToArray();
            }
        }

        private bool m_initialized = false;

        private void InitializeStates()
        {
            // The default data gets no fallback of its own, so its final states are exactly its
            // own entries. Each event entry is then merged against it.
            DefaultValue.Initialize();
            for (int i = 0; i < m_states.Length; i++)
            {
                m_states[i].Initialize(DefaultValue);
            }
            // Setting the flag here means the merge runs once per component lifetime. Later edits
            // to the serialized states are not re-merged.
            m_initialized = true;
        }

        public void SetState(UIEventData evtData)
        {
            if (!m_initialized)
            {
                InitializeStates();
            }
            var data = GetDataForEvent(evtData);
            data.Apply();
        }

        protected override void Apply(ActivationData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
        {
            if (!m_initialized)
            {
                InitializeStates();
            }
            data.Apply();
        }
    }
}
