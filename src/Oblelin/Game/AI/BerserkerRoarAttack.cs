/*
 * Starts the berserker's roar on the first update, with no turning step before it. Each update
 * then holds the target rotation and ticks the weapon with empty input. It succeeds once the
 * weapon is no longer attacking or there is no target.
 */
using Oblelin.Game.Combat;

namespace Oblelin.Game.AI
{
    public class BerserkerRoarAttack : WeaponAttack<BerserkerWeapon, BerserkerCharacterLogic>
    {
        private bool m_attackStarted;

        public override void OnStart()
        {
            base.OnStart();
            m_attackStarted = false;
        }

        public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
        {
            if (Target == null)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }

            if (!m_attackStarted)
            {
                // The flag is set alongside StartRoar, so the roar is started only once per run.
                m_attackStarted = true;
                Character.StartRoar();
            }

            MovementLogic.SetTargetRotation();
            
            Character.UpdateWeapon(global::Game.Combat.Scripts.Weapons_New.WeaponInputData.EMPTY);
            
            if (!Weapon.Attacking)
            {
                return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
            }
            
            return BehaviorDesigner.Runtime.Tasks.TaskStatus.Running;
        }
    }
}
