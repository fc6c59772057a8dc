/*
 * Abstract, memberless base config for throwable weapons.
 */
namespace Game.Combat.Scripts.Weapons_New.Weapons.Throwable
{
	public abstract class ThrowableWeaponConfig : BaseWeaponConfig
	{
	}
}
