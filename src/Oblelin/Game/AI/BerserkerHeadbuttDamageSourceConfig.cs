/*
 * Asset that creates the headbutt damage source: Create adds a BerserkerHeadbuttDamageSource
 * component to the given GameObject and points its Config back at this asset.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;


namespace Oblelin.Game.AI
{
	[CreateAssetMenu(fileName = "BerserkerHeadbuttDamageSourceConfig", menuName = "Weapons/DamageSources/Creatures/BerserkerHeadbuttDamageSourceConfig")]
	public class BerserkerHeadbuttDamageSourceConfig : BaseDamageSourceConfig
	{
		public override BaseDamageSource Create(GameObject gameObject)
		{
			BerserkerHeadbuttDamageSource damageSource = gameObject.AddComponent<BerserkerHeadbuttDamageSource>();
			damageSource.Config = this;

			return damageSource;
		}
	}
}
