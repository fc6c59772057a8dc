/*
 * Moves the animator float at Hash one frame's step toward m_target and completes at once, so
 * reaching the target takes repeated ticks.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("MoveTowardsFloat", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorMoveTowardsFloat : NAnimatorGetSetParamNode
    {
        [SerializeField] private float m_target;
        [SerializeField, Min(0.1f)] private float m_speed;

        internal override NResult Run(NProcessor processor)
        {
            var animator = NTarget.Get<UnityEngine.Animator>(processor);
            var currentValue = animator.GetFloat(Hash);
            
            // The step is speed times frame time: speed 2 at 0.02 s gives 0.04, so a value of 0.5
            // moving toward 1 becomes 0.54. MoveTowards never overshoots the target.
            float step = Time.deltaTime * m_speed;
            var newValue = Mathf.MoveTowards(currentValue, m_target, step);
            
            animator.SetFloat(Hash, newValue);

            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
