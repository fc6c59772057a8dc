/*
 * Calls Debug.Break, which pauses the Unity editor at the end of the current frame, and completes
 * through Output in the same call.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Utilities
{
    [NNodeAttribute("DebugBreak", "Utilities", "#34495E")]
    public class NDebugBreakNode : NIONode
    {
        [SerializeField]
        private Color m_color = Color.white;

        internal override NResult Run(NProcessor processor)
        {
            Debug.Break();
            
            return NResult.COMPLETE.SetOutput(Output);
        }
    }
}
