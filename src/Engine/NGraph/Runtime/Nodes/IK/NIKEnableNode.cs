/*
 * Binds the generic enable node to the IKState enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.General.Scripts.Player;

namespace Engine.NGraph.Runtime.Nodes.IK
{
    [NNodeAttribute("IKEnable", "IK", "#A569BD")]
    public class NIKEnableNode : NEnableNode<IKState>
    {
    }
}
