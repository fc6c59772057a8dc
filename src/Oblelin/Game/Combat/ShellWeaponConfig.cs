/*
 * Configuration asset for the shell creature's melee weapon. The inherited model and damage dealer
 * config serve both paws, while the fields here supply the top-down strike's model and dealer, the
 * ShellHand config and the crystal mine's config and dealer. Create builds a ShellWeapon bound to
 * this asset.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using UnityEngine;
using Oblelin.Game.AI;

namespace Oblelin.Game.Combat
{
	[CreateAssetMenu(fileName = "ShellWeaponConfig", menuName = "Weapons/Creatures/ShellWeaponConfig")]
	public class ShellWeaponConfig : MeleeWeaponConfig<MeleeWeaponModel>
	{
		/// <summary>
		/// Used only by the top-down source; the paws use the inherited dealer config.
		/// </summary>
		[SerializeField] private BaseDamageDealerConfig m_topDownDamageDealerConfig;
		[SerializeField] private ShellHandConfig m_shellHandConfig;
		[SerializeField] private MeleeWeaponModel m_topDownModel;
		/// <summary>
		/// Both mine fields are read by SpawnShellMine, one to create the mine and one to give it a
		/// damage dealer.
		/// </summary>
		[SerializeField] private ShellCrystalMineConfig m_crystalMineConfig;
		[SerializeField] private BaseDamageDealerConfig m_crystalMineDamageDealerConfig;
		
		public BaseDamageDealerConfig TopDownDamageDealerConfig => m_topDownDamageDealerConfig;
		public ShellHandConfig ShellHandConfig => m_shellHandConfig;
		public MeleeWeaponModel TopDownModel => m_topDownModel;
		public ShellCrystalMineConfig CrystalMineConfig => m_crystalMineConfig;
		public BaseDamageDealerConfig CrystalMineDamageDealerConfig => m_crystalMineDamageDealerConfig;
		
		public override BaseWeapon Create() => new ShellWeapon(this);

	}
}
