/*
 * Steps the animator float at Hash toward m_target on every tick, and finishes through Output on
 * the tick on which the value reaches the target.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("WhileMoveTowardsFloat", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorWhileMoveTowardsFloat : NAnimatorGetSetParamNode
    {
        [SerializeField] private float m_target;
        [SerializeField, Min(0.1f)] private float m_speed;
        
        [HideInInspector, SerializeField, Output(Name = "Running")]
        private NOutput m_running = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);
            var currentValue = animator.GetFloat(Hash);
            
            // The step is speed times frame time, so speed 1 at 0.02 s moves the value by 0.02 per
            // tick.
            float step = Time.deltaTime * m_speed;
            var newValue = Mathf.MoveTowards(currentValue, m_target, step);
            
            animator.SetFloat(Hash, newValue);

            // Exact comparison works because MoveTowards returns the target itself once it is
            // within one step; for example, 0.98 moving toward 1 with a step of 0.04 yields
            // exactly 1.
            if (newValue != m_target)
            {
                // While the target is not yet reached, a Running output that tests true is taken
                // on every tick; otherwise the node stays RUNNING.
                return m_running
                    ? NResult.COMPLETE.SetOutput(m_running)
                    : NResult.RUNNING;
            }
            
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
