/*
 * When the animator leaves the state this is attached to, clears the "EquipWeapon" trigger by name
 * so a still-pending set does not fire again.
 */
using UnityEngine;

namespace Game.General.Scripts.Enemies.BossEvent
{
    public class EquipWeaponBehaviour : StateMachineBehaviour
    {
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (animator)
            {
                animator.ResetTrigger(AnimationParams.EQUIP_WEAPON);
            }
        }
    }
}
