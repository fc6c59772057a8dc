/*
 * Switches weapons by queuing four operations through Enqueue. The first sets the animator's
 * switch parameters from the outgoing and incoming animation types and disables the current
 * weapon. The next two run the active weapon's Update with fully blocked input. On finishing, the
 * third destroys and replaces the old weapon when replace is set, then enables the new one and
 * raises OnSwitched. The last runs the new weapon's Update with blocked input.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	
	public class SwitchWeapon : BaseInputUpdateable
	{
		/// <summary>
		/// Blocks all input, so weapons updated during a switch tick without acting on player
		/// input.
		/// </summary>
		private readonly WeaponInputData m_emptyInputData;

		public event Action<int, BaseWeapon> OnSwitched;
		
		public BaseWeaponLogic WeaponLogic { get; set; }
		public Animator Animator { get; set; }

		public SwitchWeapon()
		{
			m_emptyInputData = new WeaponInputData()
			{
				IsAllBlocked = true
			};
		}
		
		public override void Init()
		{
			
		}

		public override void Enable()
		{
		}
		
		public void Switch(BaseWeapon weapon, int index, bool replace)
		{
			Enqueue(new Operation
			{
				Condition = () => false,
				Finalize = () =>
				{
					// The trigger is set only when both weapons have a real animation type.
					// Switching away from NoWeapon, whose type is NONE, leaves it false.
					var animationTrigger = (WeaponLogic.ActiveWeapon.AnimationType != WeaponAnimationType.NONE) && 
					                       (weapon.AnimationType != WeaponAnimationType.NONE);
					var equipWeaponType = (int) weapon.AnimationType;
					var unequipWeaponType = (int) WeaponLogic.ActiveWeapon.AnimationType;

					Animator.SetBool(AnimationParams.IS_WEAPON_SWITCH_TRIGGER, animationTrigger);
					Animator.SetInteger(AnimationParams.EQUIP_WEAPON_TYPE, equipWeaponType);
					Animator.SetInteger(AnimationParams.UNEQUIP_WEAPON_TYPE, unequipWeaponType);

					WeaponLogic.ActiveWeapon.Disable();
				}
			});
			
			Enqueue(new Operation
			{
				Condition = () => replace && WeaponLogic.ActiveWeapon.Update(m_emptyInputData)
			});
			Enqueue(new Operation
			{
				Condition = () => WeaponLogic.ActiveWeapon.Update(m_emptyInputData),
				Finalize = () =>
				{
					if (replace)
					{
						// The old weapon is destroyed before Replace puts the new one at index.
						WeaponLogic.ActiveWeapon.Destroy();
						WeaponLogic.Replace(index, weapon);
					}

					weapon.Enable(); 
					
					OnSwitched?.Invoke(index, weapon);
				}
			});
			Enqueue(new Operation
			{
				Condition = () => weapon.Update(m_emptyInputData)
			});
		}

		public override void Disable()
		{
			
		}

		public override void Destroy()
		{
			
		}
	}
}
