/*
 * Binds the generic is-action check to the WeaponType enum.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Engine.NGraph.Runtime.Nodes.PlayerBehaviour
{
    [NNodeAttribute("PlayerBehaviourIsAction", "PlayerBehaviour", "#D2B4DE")]
    public class NPlayerBehaviourIsActionNode : NIsActionNode<WeaponType>
    {
    }
}
