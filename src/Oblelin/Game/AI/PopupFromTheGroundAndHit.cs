/*
 * Pop-up from underground combined with the shell weapon's secondary attack. OnStart forces the
 * animator's under-ground bool on, fires the PopUp trigger and sends one secondary input, then
 * shows the creature as PopupFromTheGround does. OnUpdate yaws toward the target at the agent's
 * angular speed and stays Running while the weapon reports the attack in progress. OnEnd restores
 * avoidance, the collider, rotation updates and status effects.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Oblelin.Game.Combat;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    public class PopupFromTheGroundAndHit : WeaponAttack<ShellWeapon, ShellCharacterLogic>
    {
        [SerializeField]
        private BehaviorDesigner.Runtime.SharedTransform m_target;

        private SkinnedMeshRenderer[] m_renderers;

        public override void OnAwake()
        {
            base.OnAwake();
            m_renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        }

        public override void OnStart()
        {
            base.OnStart();
            // The under-ground bool is set true before the trigger so the animator starts the
            // pop-up from the buried state.
            Weapon.Animator.SetBool(GoUnderGround.UNDER_HASH, true);
            Weapon.Animator.SetTrigger(PopupFromTheGround.POPUP_HASH);
            // A single secondary press starts the attack; later frames only send empty input.
            WeaponLogic.InputUpdate(new(){IsSecondary = true});
            MovementLogic.DisableAllCollisions = false;
            MovementLogic.UpdateRotation = false;
            foreach (SkinnedMeshRenderer renderer in m_renderers)
            {
                renderer.enabled = true;
            }
            Character.DisableStatusEffects();
            EventBus.Dispatch<BaseCharacterLogic>(CharacterEvents.SHOW, Character);
        }

        public override TaskStatus OnUpdate()
        {
            // if target is dead or null end the task
            if (m_target.Value == null)
            {
                return TaskStatus.Success;
            }

            Vector3 direction = m_target.Value.position - transform.position;
            direction.y = 0f;
            Quaternion targetRotation = Quaternion.FromToRotation(Vector3.forward, direction.normalized);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRotation,
                MovementLogic.Agent.angularSpeed * Time.deltaTime);

            // An empty input advances the attack; false means it is over and the task succeeds.
            if (WeaponLogic.InputUpdate(new()))
            {
                return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            MovementLogic.Agent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
            MovementLogic.Collider.enabled = true;
            MovementLogic.UpdateRotation = true;
            Character.EnableStatusEffects();
        }
    }
}
