/*
 * Static wrapper over Unity's rendering ListPool: Pop borrows a shared List<T>, and ClearPush
 * returns it to the pool, where it is cleared for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class ListPool<T>
	{
		public static List<T> Pop()
		{
			return UnityEngine.Rendering.ListPool<T>.Get();
		}

		public static void ClearPush(List<T> obj)
		{
			UnityEngine.Rendering.ListPool<T>.Release(obj);
		}
	}
}
