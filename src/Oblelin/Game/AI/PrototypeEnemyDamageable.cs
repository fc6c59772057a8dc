/*
 * Damageable that keeps its health in the parent PrototypeEnemyLogic. Each hit reloads health from
 * there, applies the reduced damage and writes the result back.
 */
using General;
using UnityEngine;


namespace Oblelin.Game.AI
{
	public class PrototypeEnemyDamageable : EnemyDamageable
	{
		[SerializeField]
		private float m_damageReductionPercentage;

		private PrototypeEnemyLogic m_prototypeEnemyLogic;

		private void Start()
		{
			m_prototypeEnemyLogic = GetComponentInParent<PrototypeEnemyLogic>();
			Health = m_prototypeEnemyLogic.GetHealth();

			DeathEvent += m_prototypeEnemyLogic.OnDeathEvent;
		}

		public override float Damage(float damage)
		{
			Health = m_prototypeEnemyLogic.GetHealth();
			// Example: with a reduction of 20 and 50 incoming, 50 − 50 × 20 × 0.01 = 40 is passed
			// on.
			damage -= damage * m_damageReductionPercentage * 0.01f;
			float newDamage = base.Damage(damage);
			m_prototypeEnemyLogic.SetHealth(Health);

			return newDamage;
		}

	}
}
