/*
 * Concrete enum config for WeaponType; its asset menu and default file name drop the Base prefix
 * of the class name.
 */
using Engine.OperationGraph.Operations.Configs.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs
{
    [CreateAssetMenu(
    fileName = "AnimatorSetWeaponTypeNodeConfig",
    menuName = "OperationsGraph/Operations/AnimatorSetWeaponTypeNodeConfig",
    order = 0)]
    public class BaseAnimatorSetWeaponTypeNodeConfig : BaseAnimatorSetEnumNodeConfig<WeaponType>
    {
    }
}
