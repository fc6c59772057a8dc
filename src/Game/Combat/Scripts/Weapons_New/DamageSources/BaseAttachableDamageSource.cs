/*
 * Abstract base for damage sources that attach to a damageable for a set time, exposing the timing
 * values, target, handler and identity keys; subclasses supply TimeRemain, LifeTime, Refresh and
 * Tick.
 */
using Oblelin.Game.AI;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public abstract class BaseAttachableDamageSource<T> : BaseDamageSource<T>, IAttachableDamageSource
        where T : BaseDamageSourceConfig
    {
        #region Properties

        public abstract float TimeRemain { get; }
        public abstract float LifeTime { get; }
        public BaseDamageable Damagable { get; set; }
        public bool IsInited { get; protected set; }
        public int ConfigInstanceId => Config.GetInstanceID();
        /// <summary>
        /// Paired with ConfigInstanceId, this is the same config-and-owner key shape the
        /// status-effect damages use in TryGet.
        /// </summary>
        public int OwnerHash => Owner.GetHashCode();
        public DamageHandler DamageHandler { get; set; }

        #endregion

        #region Methods

        public abstract void Refresh();

        #endregion

        #region Methods
        public abstract bool Tick();
        #endregion
    }
}
