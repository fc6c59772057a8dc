/*
 * Asset config for LevelDamage, holding the formula that LevelDamage applies through
 * ApplyLevelFormula.
 */
using System.Collections;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(LevelDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(LevelDamageConfig))]
    public class LevelDamageConfig : BaseExplosionDamageConfig
    {
        #region Fields

        /// <summary>
        /// SerializeReference stores the chosen formula subclass polymorphically; the Odin dropdown
        /// offers FormulaEnumerable's entries as a flat tree, 300 wide.
        /// </summary>
        [ValueDropdown(nameof(FormulaEnumerable), FlattenTreeView = true, DropdownWidth = 300)]
        [SerializeReference] private BaseFormula m_levelFormula;

        #endregion

        #region Properties

        public BaseFormula LevelFormula => m_levelFormula;

        /// <summary>
        /// Looked up by name from the dropdown attribute; it returns the shared formula selector
        /// list.
        /// </summary>
        private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();

        #endregion

        #region Methods

        public override BaseDamage Create(IDamageSource source)
            => new LevelDamage(this);

        #endregion
    }
}
