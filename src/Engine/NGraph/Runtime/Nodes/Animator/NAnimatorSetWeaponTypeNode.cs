/*
 * Exposes NAnimatorFloatEnumNode with the WeaponType enum as a SetWeaponType animator node and
 * adds no code of its own.
 */
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime.Nodes.Animator
{
    [NNode("SetWeaponType", "Animator", "#3498DB", false, false, false)]
    public class NAnimatorSetWeaponTypeNode : NAnimatorFloatEnumNode<global::Game.Combat.Scripts.Weapons_New.Weapons.WeaponType>
    {
    }
}
