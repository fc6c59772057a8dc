/*
 * Holds while the animator bool at Hash equals m_value, and completes through Output on the first
 * tick on which the bool differs.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("WhileBoolIs", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorWhileBoolIsNode : NAnimatorGetSetParamNode
    {
        [SerializeField] private bool m_value;

        [HideInInspector, SerializeField, Output(Name = "Running")]
        private NOutput m_running = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);

            if (animator.GetBool(Hash) != m_value)
            {
                return NResult.COMPLETE.SetOutput(Output);
            }

            // When the Running output tests true, each matching tick completes through it;
            // otherwise the node returns RUNNING and stays on itself.
            return m_running
                ? NResult.COMPLETE.SetOutput(m_running)
                : NResult.RUNNING;
        }
    }
}
