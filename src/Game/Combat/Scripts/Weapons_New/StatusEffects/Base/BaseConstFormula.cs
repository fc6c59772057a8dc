/*
 * Common base for the formulas whose result ignores the argument.
 */
namespace Game.Combat.Scripts.Weapons_New.StatusEffects.Base
{
    [System.Serializable]
    public abstract class BaseConstFormula : BaseFormula
    {
        protected BaseConstFormula() : base()
        {
        }
    }
}
