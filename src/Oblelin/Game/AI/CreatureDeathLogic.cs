using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.AI
{
	/// <summary>
	/// This class is responsible for handling all death logic for creatures.
	/// </summary>
	public abstract class CreatureDeathLogic : MonoBehaviour
	{
		[SerializeField]
		protected BaseDamageable m_baseDamageable = default;
		protected abstract void HandleDeath();

		/// <summary>
		/// Falls back to the BaseDamageable on the same object when none was assigned.
		/// </summary>
		protected virtual void Awake()
		{
			if(m_baseDamageable == null)
				m_baseDamageable = GetComponent<BaseDamageable>();
			m_baseDamageable.DeathEvent += OnDeath;
		}

		protected virtual void OnDestroy()
		{
			m_baseDamageable.DeathEvent -= OnDeath;
		}

		private void OnDeath()
		{
			HandleDeath();
		}
	}
}
