/*
 * A second DOTDamageSource pool; its own W type gives it a separate Map.
 */
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;

namespace Game.Combat.Scripts.Weapons_New
{

    public class BurnThemAllDamageSourcePool : ComponentPool<DOTDamageSource, BurnThemAllDamageSourcePool>
    {

    }
}
