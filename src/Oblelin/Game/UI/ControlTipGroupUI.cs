/*
 * Keeps a list of on-screen control tips, grouped under context objects that callers supply so
 * each caller can later remove only its own tips. AddControlTip creates a tip widget in the
 * ListView and binds it to an input action. It then records the widget under its context and in a
 * priority list, and reorders the siblings. Clear(context) reverses this for one context, and
 * Clear() empties the list view and both records.
 */
using Oblelin.Engine.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(ListView))]
    public class ControlTipGroupUI : MonoBehaviour
    {
        [SerializeField] private ListView m_listView = null;

        [SerializeField] private ControlTipUI m_tipUIPrefab = null;

        private struct Tip
        {
            public int priority;
            public ControlTipUI tipUI;
        }

        private Dictionary<object, List<ControlTipUI>> m_tips = new Dictionary<object, List<ControlTipUI>>();
        private List<Tip> m_activeTips = new List<Tip>();

        public void Clear(object context)
        {
            if (m_tips.TryGetValue(context, out var tipUIList))
            {
                foreach(var tipUI in tipUIList)
                {
                    m_listView.Remove(tipUI, false);
                    // The widget must also leave the priority list, or later SortTips calls would
                    // keep moving a removed widget.
                    m_activeTips.RemoveAll(t => t.tipUI == tipUI);
                }

                tipUIList.Clear();
            }

            // After this, Has(context) returns false for the context, even if its list was already
            // empty.
            m_tips.Remove(context);
        }

        public void Clear()
        {
            m_listView.Clear();
            m_tips.Clear();
            m_activeTips.Clear();
        }

        private void SortTips()
        {
            // The list is sorted by ascending priority, and each tip is then moved to first
            // sibling in turn, so the tip moved last, with the highest priority, ends up on top.
            // Example: priorities 0 and 5 are displayed as 5, then 0.
            m_activeTips.Sort((a, b) => a.priority - b.priority);
            foreach (var tip in m_activeTips)
            {
                tip.tipUI.transform.SetAsFirstSibling();
            }
        }

        public void AddControlTip(object context, InputAction action, string tip, bool hold = false, int priority = 0)
        {
            var tipUI = m_listView.Add<ControlTipUI>(m_tipUIPrefab);
            tipUI.SetInputBinding(action, tip, hold);

            if (!m_tips.TryGetValue(context, out List<ControlTipUI> list))
            {
                list = new List<ControlTipUI>();
                m_tips[context] = list;
            }

            list.Add(tipUI);

            m_activeTips.Add(new Tip() { tipUI = tipUI, priority = priority });
            SortTips();
        }

        public bool Has(object context)
        {
            return m_tips.ContainsKey(context);
        }

        /// <summary>
        /// When the component is reset in the editor, this fills the field from the ListView that
        /// RequireComponent puts on the same object.
        /// </summary>
        private void Reset()
        {
            m_listView = GetComponent<ListView>();
        }
    }
}
