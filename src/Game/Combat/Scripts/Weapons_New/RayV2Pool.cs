/*
 * Closes BehaviourPool over RayV2Model, passing itself as the second type argument, and adds no
 * members.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;

namespace Game.Combat.Scripts.Weapons_New
{
	public class RayV2Pool : BehaviourPool<RayV2Model, RayV2Pool>
	{
	}
}
