/*
 * Placeholder weapon. It has no config, its Type is left at the enum's default, its lifecycle
 * methods do nothing and Update always returns false.
 */
namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	public class NoWeapon : BaseWeapon
	{
		public override WeaponType Type { get; }
		public override BaseWeaponConfig BaseConfig => null;
		
		public override void Init()
		{
			
		}

		public override void Destroy()
		{
			
		}

		public override void Enable()
		{
		}

		public override bool Update(WeaponInputData inputData)
		{
			return false;
		}

		public override void Disable()
		{
		}
	}
}
