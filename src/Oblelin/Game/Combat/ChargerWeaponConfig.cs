/*
 * Serialized asset that holds the charger weapon's settings beyond the base melee config. It
 * stores the horn source config, the champion mud-shake and charge-area source configs, and the
 * dealer configs for melee, mud-shake and area hits. ChargerWeapon.Init reads these to build its
 * sources and dealers. Create returns a new ChargerWeapon bound to this asset.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "ChargeWeaponConfig", menuName = "Weapons/Creatures/ChargeWeaponConfig", order = 0)]
    public class ChargerWeaponConfig : MeleeWeaponConfig<MeleeWeaponModel>
    {
        [SerializeField] HornConfig m_hornConfig;
        [SerializeField] MudShakeDamageSourceConfig m_mudShakeDamageSourceConfig;
        [SerializeField] CreatureMeleeDamageSourceConfig m_chargeAOEDamageSourceConfig;
        [SerializeField] BaseDamageDealerConfig m_meleeDealerConfig;
        [SerializeField] BaseDamageDealerConfig m_mudShakeDealerConfig;
        [SerializeField] BaseDamageDealerConfig m_chargeAOEDealerConfig;

        public HornConfig HornConfig => m_hornConfig;
        public MudShakeDamageSourceConfig MudShakeDamageSourceConfig => m_mudShakeDamageSourceConfig;
        /// <summary>
        /// Exposes the melee dealer config. The charge dealer comes from the inherited
        /// DamageDealerConfig instead.
        /// </summary>
        public BaseDamageDealerConfig MeleeDamageDealer => m_meleeDealerConfig;
        public BaseDamageDealerConfig MudShakeDealerConfig => m_mudShakeDealerConfig;
        public BaseDamageDealerConfig ChargeAOEDealerConfig => m_chargeAOEDealerConfig;
        public CreatureMeleeDamageSourceConfig ChargeAOEDamageSourceConfig => m_chargeAOEDamageSourceConfig;

        public override BaseWeapon Create() => new ChargerWeapon(this);
    }
}
