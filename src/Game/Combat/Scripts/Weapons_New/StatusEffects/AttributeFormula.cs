/*
 * Pairs a character attribute with a formula for one serialized setting. The formula is stored by
 * reference, so any BaseFormula subclass can be chosen, and it defaults to FormulaReturnsOne,
 * which yields its factor of 1.
 */
using System.Collections;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    [System.Serializable]
    public class AttributeFormula
    {
        private static IEnumerable FormulaEnumerable => FormulaSelectorContainer.GetFormulaSelector();

        public BaseFormula Formula => m_formula;

        public CharacterAttribute Attribute => m_attribute;

        [SerializeReference] 
        private BaseFormula m_formula = new FormulaReturnsOne();

        [SerializeField] 
        private CharacterAttribute m_attribute;
    }
}
