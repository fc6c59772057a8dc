/*
 * One screen of a UI navigation graph. Entering shows its widgets and indexes its transitions by
 * action, and exiting hides them. An action that matches a transition asks the bound graph to
 * switch to that transition's target. BindGraph must run before any transition fires, because the
 * graph reference is not serialized.
 */
using Oblelin.Engine.Tooling;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI.NavigationGraph
{
    [Serializable]
    public class NavigationGraphNode
    {
        /// <summary>
        /// Rebuilt on every OnEnter; before the first enter it is empty, so incoming actions are
        /// ignored.
        /// </summary>
        private Dictionary<string, int> m_actionToTransition = new Dictionary<string, int>();

        public const string TRANSITIONS_HANLDE = "Transitions";

        [HideInInspector]
        [SerializeField] private Vector2 m_position;

        public Vector2 Position { get => m_position; set => m_position = value; }

        [SerializeField] private string m_name;
        public string Name { get => m_name; set => m_name = value; }

        [HideInInspector]
        [SerializeField]
        [ReflectionHandle(TRANSITIONS_HANLDE)]
        private Transition[] m_transitions;

        [Serializable]
        public struct Transition
        {
            public GraphAction Action;
            [HideInInspector]
            [SerializeReference] public NavigationGraphNode Target;
        }

        [SerializeField] private UIWidget[] m_widgets;

        [NonSerialized] private Graph m_graph;

        public void BindGraph(Graph graph)
        {
            m_graph = graph;
        }
        public void OnEnter()
        {
            foreach (var widget in m_widgets)
            {
                widget.Show();
            }

            m_actionToTransition.Clear();

            for (int i = 0; i < m_transitions.Length; i++)
            {
                var transition = m_transitions[i];
                // When two transitions share an action, the first one in the array wins.
                if (!m_actionToTransition.ContainsKey(transition.Action))
                {
                    m_actionToTransition.Add(transition.Action, i);
                }
            }
        }
        public void OnExit()
        {
            foreach (var widget in m_widgets)
            {
                widget.Hide();
            }
        }

        public void OnActionTriggered(string action)
        {
            // Actions with no matching transition do nothing.
            if (m_actionToTransition.TryGetValue(action, out int index))
            {
                var target = m_transitions[index].Target;
                DoTransition(target);
            }
        }

        private void DoTransition(NavigationGraphNode next)
        {
            m_graph.SetNode(next);
        }
    }

}
