/*
 * Config and executor for a plain damage dealer. Create adds a SimpleDamageDealer to the given
 * object and binds this config, and the dealer adds nothing to BaseDamageDealerExecutor.
 */
using Game.Combat.Scripts.Weapons_New.DamageDealers.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Executors
{
    [CreateAssetMenu(fileName = "SimpleDamageDealerConfig", menuName = "Weapons/DamageDealers/Executors/SimpleDamageDealerConfig")]
    public class SimpleDamageDealerConfig : BaseDamageDealerExecutorConfig
    {
        public override BaseDamageDealer Create(GameObject gameObject)
        {
            SimpleDamageDealer simpleDamageDealer = gameObject.AddComponent<SimpleDamageDealer>();
            simpleDamageDealer.Config = this;
            
            return simpleDamageDealer;
        }
    }
    
    public class SimpleDamageDealer : BaseDamageDealerExecutor<SimpleDamageDealerConfig>
    {
    }
}
