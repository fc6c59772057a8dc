/*
 * A concrete serializable ObjectNullable closed over Transform, adding no members.
 */
using System;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;
using Object = UnityEngine.Object;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class TransformNullable : ObjectNullable<Transform>
	{
	}
}
