/*
 * Blade config asset that builds a blade by adding a Blade component to an existing object and
 * pointing it at this config.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Melee
{
    [CreateAssetMenu(fileName = "BladeConfig", menuName = "Weapons/DamageSources/Melee/BladeConfig")]
    public class BladeConfig : BaseBladeConfig
    {
        public override BaseDamageSource Create(GameObject gameObject)
        {
            var damageSource = gameObject.AddComponent<Blade>();
            damageSource.Config = this;
            return damageSource;
        }
    }
}
