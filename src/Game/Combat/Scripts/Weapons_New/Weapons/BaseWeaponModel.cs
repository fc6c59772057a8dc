/*
 * Empty MonoBehaviour base that serves as the model type constraint for weapons and configs.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	public abstract class BaseWeaponModel : MonoBehaviour { }
}
