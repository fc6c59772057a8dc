/*
 * Grenade config asset that also names the field damage source spawned on explosion, and creates a
 * FieldGrenade for a given model.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    [CreateAssetMenu(fileName = "FieldGrenadeConfig", menuName = "Weapons/DamageSources/Explosive/FieldGrenadeConfig")]
    public class FieldGrenadeConfig : GrenadeConfig
    {
        [SerializeField] private FieldDamageSourceConfig m_fieldDamageSourceConfig;

        public FieldDamageSourceConfig DamageSourceConfig => m_fieldDamageSourceConfig;

        protected override BaseDamageSource Create(ExplosiveModel model) => Create<FieldGrenade, FieldGrenadeConfig>(model);
    }
}
