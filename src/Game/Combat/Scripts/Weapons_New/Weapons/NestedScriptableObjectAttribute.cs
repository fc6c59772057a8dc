/*
 * Marker attribute for fields only, with no data of its own.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	[AttributeUsage(AttributeTargets.Field)]
	public class NestedScriptableObjectAttribute : Attribute
	{
	}
}
