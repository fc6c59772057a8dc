/*
 * Marker for the player model prefab. It requires AimIK, Animator, HumanoidWeaponLogic,
 * TargetLogic and CharacterController, and allows one instance per GameObject.
 */
using Game.Character.Scripts.Prefab.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player;
using RootMotion.FinalIK;
using UnityEngine;

namespace Game.Character.Scripts.Prefab
{
    [RequireComponent(typeof(AimIK), typeof(Animator), typeof(HumanoidWeaponLogic))]
    [RequireComponent(typeof(TargetLogic), typeof(CharacterController))]
    [DisallowMultipleComponent]
    public class PlayerModel : BaseCharacterModel
    {
    }
}
