/*
 * Declares a pool type for BandaidModel behaviours, built entirely on BehaviourPool.
 */
namespace Game.Combat.Scripts.Weapons_New {
	public class BandaidPool : BehaviourPool<BandaidModel, BandaidPool> {
	}
}
