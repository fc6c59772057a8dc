/*
 * Mine config asset holding the field damage source that a FieldMine spawns when it explodes; it
 * builds FieldMine instances from a model.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    [CreateAssetMenu(fileName = "FieldMineConfig", menuName = "Weapons/DamageSources/Explosive/FieldMineConfig")]
    public class FieldMineConfig : MineConfig
    {
        [SerializeField] private FieldDamageSourceConfig m_fieldDamageSourceConfig;

        public FieldDamageSourceConfig DamageSourceConfig => m_fieldDamageSourceConfig;

        protected override BaseDamageSource Create(ExplosiveModel model) => Create<FieldMine, FieldMineConfig>(model);
    }
}
