/*
 * Builds one static dropdown list of eight formula instances. GetFormulaSelector returns that same
 * list on every call, so every dropdown that uses it shares these exact instances.
 */
using System.Collections;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Sirenix.OdinInspector;

namespace Game.Combat.Scripts.Weapons_New
{
    public static class FormulaSelectorContainer
    {
        private static readonly ValueDropdownList<BaseFormula> CachedFormulaSelector = new ValueDropdownList<BaseFormula>()
        {
            new FormulaReturnsOne(),
            new FormulaReturnsConst(),
            new FormulaPower(),
            new FormulaLimit(),
            new FormulaPlusOnePlusConst(),
            new FormulaPlusConst(),
            new FormulaPlusConstWithMultiplier(),
            new FormulaPowerPlusConst()
        };
        
        public static IEnumerable GetFormulaSelector() => CachedFormulaSelector;
    }
}
