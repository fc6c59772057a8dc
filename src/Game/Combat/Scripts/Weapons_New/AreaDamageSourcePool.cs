/*
 * Declares a pool type for AreaDamageSource behaviours, built entirely on BehaviourPool.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Area;

namespace Game.Combat.Scripts.Weapons_New {
	public class AreaDamageSourcePool : BehaviourPool<AreaDamageSource, AreaDamageSourcePool> {
	}
}
