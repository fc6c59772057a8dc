/*
 * Explosive config asset that adds a throw arc height and a Wwise ground-impact event. Create
 * builds a ShellCrystalMine paired with a ShellMineModel from the given model.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Explosive;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "ShellCrystalMineConfig", menuName = "Weapons/Creatures/ShellCrystalMineConfig")]
	public class ShellCrystalMineConfig : BaseExplosiveConfig
	{
		/// <summary>
		/// Used as the arc Height in ShellCrystalMine.Enable.
		/// </summary>
		[SerializeField] private float m_throwHeight = 2;
		[SerializeField]
		private AK.Wwise.Event m_groundImpactEvent;

		public float ThrowHeight => m_throwHeight;
		public AK.Wwise.Event GroundImpactEvent => m_groundImpactEvent;

		protected override BaseDamageSource Create(ExplosiveModel model)
		{
			return Create<ShellCrystalMine, ShellCrystalMineConfig, ShellMineModel>(model);
		}
	}
}
