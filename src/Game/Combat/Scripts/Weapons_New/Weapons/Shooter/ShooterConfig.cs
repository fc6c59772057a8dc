/*
 * ScriptableObject asset for a shooter. It holds the damage dealer config, the damage-source
 * config that creates the executor, the cooldown in seconds applied after each finalized shot, and
 * the node graph to run. Create returns a new Shooter bound to this asset on every call.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Shooter
{
	[CreateAssetMenu(fileName = "ShooterConfig", menuName = "Weapons/ShooterConfig")]
	public class ShooterConfig : ScriptableObject
	{
		[SerializeField] private BaseDamageDealerConfig m_damageDealerConfig;
		[SerializeField] private DamageSources.BaseDamageSourceConfig m_damageSourceConfig;

		[SerializeField] private float m_cooldown;

		[SerializeField]
		private Engine.NGraph.Runtime.NGraphConfig m_graphConfig;

		public BaseDamageDealerConfig DamageDealerConfig => m_damageDealerConfig;
		public DamageSources.BaseDamageSourceConfig DamageSourceConfig => m_damageSourceConfig;
		public Engine.NGraph.Runtime.NGraphConfig GraphConfig => m_graphConfig;
		public float Cooldown => m_cooldown;

		public Shooter Create()
		{
			return new Shooter(this);
		}
	}
}
