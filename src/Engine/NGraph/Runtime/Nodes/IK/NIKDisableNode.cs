/*
 * Binds the generic disable node to the IKState enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.General.Scripts.Player;

namespace Engine.NGraph.Runtime.Nodes.IK
{
    [NNodeAttribute("IKDisable", "IK", "#A569BD")]
    public class NIKDisableNode : NDisableNode<IKState>
    {
    }
}
