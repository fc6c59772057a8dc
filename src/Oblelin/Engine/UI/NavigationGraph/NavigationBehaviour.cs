/*
 * Ties a Graph's lifetime to this component: enabling it starts the graph and binds its inputs,
 * disabling it releases them, and TriggerAction lets other code send actions by name.
 */
using UnityEngine;

namespace Oblelin.Engine.UI.NavigationGraph
{
    public class NavigationBehaviour : MonoBehaviour, IGraphObject
    {
        [SerializeField] [HideInInspector] private Graph m_graph;
        
        public Graph Graph => m_graph;
        public Object Context => this;

        private void OnEnable()
        {
            m_graph.Start();
        }

        private void OnDisable()
        {
            m_graph.Stop();
        }

        public void TriggerAction(string action)
        {
            m_graph.TriggerAction(action);
        }
    }
}
