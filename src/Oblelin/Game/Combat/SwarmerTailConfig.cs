/*
 * Asset holding the hit VFX for the swarmer tail. Create finds the SwarmerTail already on the
 * given GameObject instead of adding one, and links it to this config.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "SwarmerTailConfig", menuName = "Weapons/DamageSources/Creatures/SwarmerTailConfig")]
    public class SwarmerTailConfig : BaseDamageSourceConfig
    {
        [SerializeField]
        private SelfManagedVfx m_hitVFX;

        public SelfManagedVfx HitVFX => m_hitVFX;

        public override BaseDamageSource Create(GameObject gameObject)
        {
            // The tail prefab must already carry a SwarmerTail component, or damageSource is null
            // here.
            var damageSource = gameObject.GetComponent<SwarmerTail>();
            damageSource.Config = this;
            return damageSource;
        }
    }
}
