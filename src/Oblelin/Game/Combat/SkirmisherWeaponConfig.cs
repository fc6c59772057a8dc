/*
 * Holds the inspector-set settings for an explosive creature weapon: damage dealer and field
 * damage source configs, a sound event, a radius and a VFX offset, all exposed through read-only
 * properties. Create builds a SkirmisherWeapon bound to this asset, and that weapon reads these
 * values from it.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "SkirmisherWeaponConfig", menuName = "Weapons/Creatures/SkirmisherWeaponConfig")]
    public class SkirmisherWeaponConfig : BaseWeaponConfig
    {
        [SerializeField]
        private Vector3 m_vfxOffset = new(0, 0.89f, 0);
        [SerializeField]
        private BaseDamageDealerConfig m_explosionDamageDealerConfig;
        [SerializeField]
        private FieldDamageSourceConfig m_explosionFieldSourceConfig;
        [SerializeField]
        private AK.Wwise.Event m_explodeEvent;
        [SerializeField]
        private float m_explosionRadius = 4f;
        public BaseDamageDealerConfig ExplosionDamageDealerConfig => m_explosionDamageDealerConfig;
        public FieldDamageSourceConfig ExplosionFieldSourceConfig => m_explosionFieldSourceConfig;
        public Vector3 VFXOffset => m_vfxOffset;
        public AK.Wwise.Event ExplodeEvent => m_explodeEvent;
        public float ExplosionRadius => m_explosionRadius;

        /// <summary>
        /// Each call returns a new SkirmisherWeapon bound to this asset, so many weapons can share
        /// one config.
        /// </summary>
        public override BaseWeapon Create()
        {
            return new SkirmisherWeapon(this);
        }
    }
}
