/*
 * Configuration asset that turns a given object into a ShellHand damage source by adding the
 * component and binding itself as its config.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Oblelin.Game.Combat
{
	[CreateAssetMenu(fileName = "ShellHandConfig", menuName = "Weapons/DamageSources/Creatures/ShellHandConfig")]
  public class ShellHandConfig : BaseDamageSourceConfig
	{
		public override BaseDamageSource Create(GameObject gameObject)
		{
			ShellHand source = gameObject.AddComponent<ShellHand>();
			source.Config = this;
			return source;
		}
	}
}
