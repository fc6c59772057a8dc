/*
 * Binds the generic action-allowed check to WeaponType. The nested namespace places the class in
 * Engine.NGraph.Runtime.Nodes.PlayerBehaviour.Engine.NGraph.Runtime.Nodes.PlayerBehaviour.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Engine.NGraph.Runtime.Nodes.PlayerBehaviour
{
    namespace Engine.NGraph.Runtime.Nodes.PlayerBehaviour
    {
        [NNodeAttribute("PlayerBehaviourIsActionAllowed", "PlayerBehaviour", "#D2B4DE")]
        public class NPlayerBehaviourIsActionAllowedNode : NIsActionAllowedNode<WeaponType>
        {
        }
    }
}
