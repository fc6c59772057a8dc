/*
 * Asset holding the impact VFX for the swarmer bite. Create attaches a new SwarmerBite component
 * to a given GameObject and links it back to this config.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "SwarmerBiteConfig", menuName = "Weapons/DamageSources/Creatures/SwarmerBiteConfig")]
    public class SwarmerBiteConfig : BaseDamageSourceConfig
    {
        [SerializeField]
        private SelfManagedVfx m_biteImpactVFX;

        public SelfManagedVfx BiteImpactVFX => m_biteImpactVFX;

        public override BaseDamageSource Create(GameObject gameObject)
        {
            // Adds a fresh component on each call, so calling it twice on one object leaves two
            // bite sources.
            var damageSource = gameObject.AddComponent<SwarmerBite>();
            damageSource.Config = this;
            return damageSource;
        }
    }
}
