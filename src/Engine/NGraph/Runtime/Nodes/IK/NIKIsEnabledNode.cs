/*
 * Binds the generic is-enabled check to the IKState enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.General.Scripts.Player;

namespace Engine.NGraph.Runtime.Nodes.IK
{
    [NNodeAttribute("IKIsEnabled", "IK", "#A569BD")]
    public class NIKIsEnabledNode : NIsEnabled<IKState>
    {
    }
}
