/*
 * Closes BehaviourPool over Trigger, passing itself as the second type argument, and adds no
 * members.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Trap;

namespace Game.Combat.Scripts.Weapons_New
{
	public class TriggerPool : BehaviourPool<Trigger, TriggerPool>
	{
	}
}
