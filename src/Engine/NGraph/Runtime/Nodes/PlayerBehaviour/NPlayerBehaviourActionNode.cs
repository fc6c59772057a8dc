/*
 * Binds the generic action node to the WeaponType enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Engine.NGraph.Runtime.Nodes.PlayerBehaviour
{
    [NNodeAttribute("PlayerBehaviourAction", "PlayerBehaviour", "#D2B4DE")]
    public class NPlayerBehaviourActionNode : NActionNode<WeaponType>
    {
    }
}
