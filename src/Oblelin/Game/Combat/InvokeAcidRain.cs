/*
 * Behavior-tree attack task that makes a ScorpioWeapon fire its secondary attack at the ground
 * point below the target. On start it stops navmesh following and lets the movement logic rotate.
 * Each update it projects the target onto the terrain and hands that point to the weapon. It sends
 * the secondary input once, then turns toward the point until the weapon reports Shot. It keeps
 * running while the weapon logic still accepts empty input.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

using Game.Combat.Scripts.Weapons_New;


using Oblelin.Engine;

namespace Oblelin.Game.Combat
{
    [TaskCategory("Creatures/Attack")]
    public class InvokeAcidRain : WeaponAttack<ScorpioWeapon>
    {
        [SerializeField] private LayerMask m_terrainMask;
        
        /// <summary>
        /// Set once the secondary input is sent, so that input is issued only once per run; OnStart
        /// resets it.
        /// </summary>
        private bool m_attacked;

        private const float RAYCAST_DIST = 10;


        public override void OnStart()
        {
            base.OnStart();
            m_attacked = false;
            MovementLogic.FollowNavmesh = false;
            MovementLogic.UpdateRotation = true;
        }

        public override TaskStatus OnUpdate()
        {
            if (Target == null)
            {
                return TaskStatus.Failure;
            }

            MovementLogic.SetTargetRotation(0, true);
            var targetPosition = Target.position;
            
            // Casts down up to 10 units from the target against the terrain mask; with no hit, the
            // target's own position is used.
            if(Physics.Raycast(new Ray(targetPosition, Vector3.down), out var hit, RAYCAST_DIST, m_terrainMask))
            {
                targetPosition = hit.point;
            }
            
            Weapon.AcidRainTarget = targetPosition;

            if (!m_attacked)
            {
                WeaponLogic.InputUpdate(new global::Game.Combat.Scripts.Weapons_New.WeaponInputData
                {
                    IsSecondary = true
                });
                m_attacked = true;
                return TaskStatus.Running;
            }
            
            if (!Weapon.Shot)
            {
                // Turns on the horizontal plane only, at the agent's angular speed per second,
                // until the weapon reports it has fired.
                var direction = targetPosition - transform.position;
                direction.y = 0;
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction.normalized), MovementLogic.Agent.angularSpeed * Time.deltaTime);
            }
           
            // The task stays running while InputUpdate with empty input returns true, and fails
            // once it returns false.
            if (WeaponLogic.InputUpdate(global::Game.Combat.Scripts.Weapons_New.WeaponInputData.EMPTY))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Failure;
        }
        
        public override void OnEnd()
        {
            base.OnEnd();
        }
    }
}
