/*
 * Pools DOTDamageSource components per factory through ComponentPool.
 */
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;

namespace Game.Combat.Scripts.Weapons_New
{
    public class DOTDamageSourcePool : ComponentPool<DOTDamageSource,DOTDamageSourcePool>
    {
        

    }
}
