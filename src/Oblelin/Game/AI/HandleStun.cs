/*
 * Holds a character in place while a stun status effect lasts. OnStart stops NavMesh following,
 * zeroes manual input and sets the target rotation. OnUpdate succeeds once the effect is replaced
 * or its time has run out.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using WeaponInputData = Game.Combat.Scripts.Weapons_New.WeaponInputData;

namespace Oblelin.Game.AI
{
    [TaskCategory("Status Effects")]
    public class HandleStun : HandleStatusEffectAction
    {
        [SerializeField] private SharedAIMovementLogic m_movementLogic;

        public override void OnStart()
        {
            base.OnStart();

            m_movementLogic.Value.FollowNavmesh = false;
            m_movementLogic.Value.ManualInput = Vector3.zero;

            m_movementLogic.Value.SetTargetRotation(0, false);
        }

        public override TaskStatus OnUpdate()
        {
            if (Character.CurrentStatusEffect != m_statusEffect)
            {
                return TaskStatus.Success;
            }

            // TimeRemain at or below zero ends the stun even while the effect is still the current
            // one.
            if (m_statusEffect.TimeRemain <= 0f)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }
    }
}
