/*
 * Behavior-tree action that swings a Pyramid Anomaly weapon once. It tags the creature's action in
 * CombatManager on start, fires one primary input, then feeds empty input until the weapon stops
 * reporting activity. On end it resets the tag to NONE.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI
{
    [TaskCategory("Pyramid Anomaly")]
    public class HammerAttack : WeaponAttack<PyramidAnomalyWeapon>
    {
        [SerializeField, BitMask]
        CreatureActionType m_actionType;

        bool m_attacked;

        public override void OnStart()
        {
            base.OnStart();
            m_attacked = false;
            CombatManager.Instance.SetCreatureAction(transform, m_actionType);
        }
        public override TaskStatus OnUpdate()
        {
            if (Target == null)
            {
                // A missing target ends the task as Success rather than Failure.
                return TaskStatus.Success;
            }
            
            else if (!m_attacked)
            {
                m_attacked = true;
                WeaponLogic.InputUpdate(new WeaponInputData()
                {                    
                    IsPrimary = true
                });
                return TaskStatus.Running;
            }
            
            else
            {
                // InputUpdate returning true is read as the attack still being in progress.
                if (WeaponLogic.InputUpdate(WeaponInputData.EMPTY))
                {
                    return TaskStatus.Running;
                }
                else
                {
                    return TaskStatus.Success;
                }
            }
        }
        public override void OnEnd()
        {
            base.OnEnd();
            CombatManager.Instance.SetCreatureAction(transform, CreatureActionType.NONE);
        }
    }
}
