/*
 * Conditional that succeeds while the active weapon of this object's BaseWeaponLogic has a queue
 * length above zero.
 */
using BehaviorDesigner.Runtime.Tasks;
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI {

	[TaskCategory("Attack")]
	public class IsAttacking : Conditional
	{
		private BaseWeaponLogic m_baseWeaponLogic;

		public override void OnAwake()
		{
			m_baseWeaponLogic = GetComponent<BaseWeaponLogic>();
		}

		public override TaskStatus OnUpdate()
		{
			// A queue length of zero or less fails.
			if (m_baseWeaponLogic.ActiveWeapon.QueueLength <= 0) return TaskStatus.Failure;
			return TaskStatus.Success;
		}
	}
}
