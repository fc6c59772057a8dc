/*
 * Damage can be applied as a plain amount or through a DamageHandler; both overloads return a
 * float.
 */
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI
{
    public interface IDamageable
    {
        float Damage(float damage);
        float Damage(DamageHandler damageHandler);
    }
}
