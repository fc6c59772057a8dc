/*
 * Routes flow by the DroneState of the processor's DroneLogic target, completing through Normal or
 * Combat in the same call.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Drone;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Drone
{
    [NNodeAttribute("HandleDroneState", "Drone", "#48C9B0")]
    public class NHandleDroneStateNode : NInputNode
    {
        [SerializeField]
        [HideInInspector]
        [Output(Name = "Normal", ShowDelay = false)]
        private NOutput m_normalOutput = new NOutput();
        
        [SerializeField]
        [HideInInspector]
        [Output(Name = "Combat", ShowDelay = false)]
        private NOutput m_combatOutput = new NOutput();
        
        internal override NResult Run(NProcessor processor)
        {
            // The state is read fresh on each Run, so the branch follows the drone's state at that
            // moment.
            var script = NTarget.Get<DroneLogic>(processor);

            switch (script.DroneState)
            {
                case DroneState.Normal:
                    return NResult.COMPLETE.SetOutput(m_normalOutput);
                
                case DroneState.Combat:
                    return NResult.COMPLETE.SetOutput(m_combatOutput);
                
                // Any other state value falls back to the Normal output, so the node always leaves
                // through one of its two outputs.
                default:
                    return NResult.COMPLETE.SetOutput(m_normalOutput);
            }
        }
    }
}
