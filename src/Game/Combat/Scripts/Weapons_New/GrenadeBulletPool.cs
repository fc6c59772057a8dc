/*
 * Named pool type for GrenadeBulletModel; it passes itself as the pool type argument.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;

namespace Game.Combat.Scripts.Weapons_New
{
    public class GrenadeBulletPool : BehaviourPool<GrenadeBulletModel, GrenadeBulletPool>
    {
    }
}
