/*
 * Asset config for AttributeDamage, pairing the character attribute to read with the formula that
 * turns it into damage.
 */
using System.Collections;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(AttributeDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(AttributeDamageConfig))]
    public class AttributeDamageConfig : BaseExplosionDamageConfig
    {
        #region Fields

        [SerializeField] private CharacterAttribute m_attribute;
        /// <summary>
        /// SerializeReference keeps the concrete formula subclass; the Odin dropdown lists
        /// FormulaEnumerable's entries as a flattened tree 300 wide.
        /// </summary>
        [ValueDropdown(nameof(FormulaEnumerable), FlattenTreeView = true, DropdownWidth = 300)]
        [SerializeReference] private BaseFormula m_damageFormula;

        #endregion

        #region Properties

        public CharacterAttribute Attribute => m_attribute;
        public BaseFormula DamageFormula => m_damageFormula;

        /// <summary>
        /// Resolved by name from the ValueDropdown attribute; it returns whatever the formula
        /// selector container provides.
        /// </summary>
        private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();

        #endregion

        #region Methods

        public override BaseDamage Create(IDamageSource source)
            => new AttributeDamage(this);

        #endregion
    }
}
