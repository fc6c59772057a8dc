/*
 * TargetableSearch specialized to BaseDamageable; it adds no members of its own.
 */
using Oblelin.Game.AI;

namespace Game.Combat.Scripts.Weapons_New
{
    public class DamageableSearch : TargetableSearch<BaseDamageable>
    {
        
    }
}
