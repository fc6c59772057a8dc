/*
 * Marker for colonist model prefabs that makes an Animator and HumanoidWeaponLogic required on the
 * same object.
 */
using Game.Character.Scripts.Prefab.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Character.Scripts.Prefab
{
    [RequireComponent(typeof(Animator), typeof(HumanoidWeaponLogic))]
    public class ColonistModel : BaseCharacterModel
    {
    }
}
