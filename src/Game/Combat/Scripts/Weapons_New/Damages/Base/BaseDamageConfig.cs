/*
 * Abstract asset base for damage configs; each subclass builds its matching BaseDamage through
 * Create.
 */
namespace Game.Combat.Scripts.Weapons_New.Damages.Base
{
    public abstract class BaseDamageConfig : NestedScriptableObjectContainer
    {
        #region Methods

        public abstract BaseDamage Create(IDamageSource source);

        #endregion
    }
}
