/*
 * Asset for the basic creature melee weapon. It adds a damage source config to the base melee
 * settings, and Create returns a CreatureMeleeWeapon bound to this asset.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Melee;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "CreatureMeleeWeaponConfig", menuName = "Weapons/Creatures/CreatureMeleeWeaponConfig", order = 0)]
    public class CreatureMeleeWeaponConfig : MeleeWeaponConfig<MeleeWeaponModel>
    {
        [SerializeField] CreatureMeleeDamageSourceConfig m_damageSourceConfig;

        public CreatureMeleeDamageSourceConfig DamageSourceConfig => m_damageSourceConfig;

        public override BaseWeapon Create() => new CreatureMeleeWeapon(this);
    }
}
