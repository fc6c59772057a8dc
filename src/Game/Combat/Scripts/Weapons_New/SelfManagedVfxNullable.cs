/*
 * Extends the null-caching SelfManagedVfx reference wrapper with a serialized Population count,
 * kept non-negative in the inspector by Min(0).
 */
using System;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;
using Object = UnityEngine.Object;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class SelfManagedVfxNullable : ObjectNullable<SelfManagedVfx>
	{
		[Min(0), SerializeField] private int m_population;
		public int Population => m_population;
	}
}
