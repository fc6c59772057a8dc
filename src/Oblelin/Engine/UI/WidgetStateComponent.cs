/*
 * Switches groups of widgets by name: each state lists widgets to show and widgets to hide, and
 * SetState applies the named one. The lookup is rebuilt from the serialized states on enable and
 * on inspector changes.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Engine.UI
{
    public class WidgetStateComponent : MonoBehaviour
    {
        [Serializable]
        private struct WidgetState
        {
            public string Name;
            public UIWidget[] Enabled;
            public UIWidget[] Disabled;
        }

        [SerializeField]
        private WidgetState[] m_states;

        private Dictionary<string, WidgetState> m_stateDic = new Dictionary<string, WidgetState>();

        public void SetState(string stateName)
        {
            if (m_stateDic.TryGetValue(stateName, out var state))
            {
                foreach (var widget in state.Enabled)
                    widget.Show();
                // Hiding runs after showing, so a widget in both arrays ends hidden; an unknown
                // name changes nothing.
                foreach (var widget in state.Disabled)
                    widget.Hide();
            }
        }

        private void OnEnable()
        {
            m_stateDic.Clear();

            foreach (var state in m_states)
            {
                // Add throws on a duplicate name, leaving later states out of the lookup.
                m_stateDic.Add(state.Name, state);
            }
        }

        private void OnValidate()
        {
            OnEnable();
        }
    }
}
