/*
 * Weapon logic for AI characters. Enable activates the weapon stored under ActiveWeaponIndex,
 * Disable switches the active weapon off, and InputUpdate passes each call's input to that weapon
 * unless the logic is disabled.
 */
using System.Runtime.CompilerServices;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Combat;

public class AIWeaponLogic : BaseWeaponLogic
{
	private const string CONTAINER_NAME = "WEAPON_CONTAINER";

	private const string SECONDARY_CONTAINER_NAME = "SECONDARY_WEAPON_CONTAINER";

	private const string SKILL_CONTAINER_NAME = "SKILL_CONTAINER";

	/// <summary>
	/// These are computed once with Animator.StringToHash from the same text as the const names
	/// above, so renaming a container means changing both.
	/// </summary>
	public static readonly int CONTAINER_ID = Animator.StringToHash("WEAPON_CONTAINER");

	public static readonly int SECONDARY_CONTAINER_ID = Animator.StringToHash("SECONDARY_WEAPON_CONTAINER");

	public static readonly int SKILL_CONTAINER_ID = Animator.StringToHash("SKILL_CONTAINER");

	public override void Disable()
	{
		ActiveWeapon?.Disable();
		Enabled = false;
	}

	public override void Enable()
	{
		Enable(ActiveWeaponIndex);
	}

	public override void Enable(int index)
	{
		// Enabled becomes true even when no weapon is stored under index, and the active weapon is
		// then left as it was.
		Enabled = true;
		if (Weapons.ContainsKey(index))
		{
			SetActiveWeapon(index, Weapons[index]);
		}
	}

	public override bool InputUpdate(WeaponInputData inputData)
	{
		if (Disabled)
		{
			return false;
		}
		return ActiveWeapon.Update(inputData);
	}
}
