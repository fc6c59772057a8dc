/*
 * Root of the damage kinds: a non-generic base exposing Apply, and a generic layer that stores the
 * typed config given at construction and never replaces it.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages.Base
{
    public abstract class BaseDamage
    {
        #region Methods
        public abstract void Apply(DamageHandler damageHandler);

        #endregion
    }

    public abstract class BaseDamage<T> : BaseDamage where T : BaseDamageConfig
    {
        #region Properties

        public T Config { get; }

        #endregion

        #region Constructors

        public BaseDamage(T config)
        {
            Config = config;
        }

        #endregion
    }
}
