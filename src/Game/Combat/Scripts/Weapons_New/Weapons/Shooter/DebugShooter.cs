/*
 * Test component that runs a Shooter without a character. In Start it builds the shooter from the
 * inspector config, gives it a default owner, the output transform, both masks and a plain damage
 * handler, then calls Init. Every frame it feeds the fixed inspector action to the shooter, and
 * OnDestroy tears the shooter down.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Shooter
{
	public class DebugShooter : MonoBehaviour
	{
		[SerializeField] private LayerMask m_layerMask;
		[SerializeField] private TargetBitMask m_targetBitMask;
		[SerializeField] private ShooterConfig m_shooterConfig;
		[SerializeField] private ShooterAction m_shooterAction;
		[SerializeField] private Transform m_out;

		private Weapons.Shooter.Shooter m_shooter;

		private void Start()
		{
			m_shooter = m_shooterConfig.Create();
			m_shooter.Owner = default(MapNullable<BaseCharacterLogic>);
			m_shooter.Transform = m_out;
			// Shooter.Init copies Owner, Transform and the masks into its executor, so they must
			// be assigned before Init.
			m_shooter.LayerMask = m_layerMask;
			m_shooter.TargetMask = m_targetBitMask;
			m_shooter.GetDamageHandler = GetDamageHandler;
			m_shooter.Init();
		}

		private DamageHandler GetDamageHandler()
		{
			return new DamageHandler();
		}

		private void Update()
		{
			m_shooter.Update(m_shooterAction);
		}

		private void OnDestroy()
		{
			// The null-conditional covers the case where Start never ran.
			m_shooter?.Destroy();
		}
	}
}
