/*
 * Declares a pool type for BaseDamageDealer components, built entirely on ComponentPool.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New {
	public class BaseDamageDealerPool : ComponentPool<BaseDamageDealer, BaseDamageDealerPool> {
	}
}
