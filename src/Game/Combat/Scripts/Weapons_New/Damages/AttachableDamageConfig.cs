/*
 * Asset config for attachable damage, holding the nested damage-source config that
 * AttachableDamage creates sources from.
 */
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(AttachableDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(AttachableDamageConfig))]
    public class AttachableDamageConfig : BaseDamageConfig
    {
        #region Fields

        [NestedScriptableObject]
        [SerializeField] private BaseAttachableDamageSourceConfig m_damageSourceConfig;

        #endregion

        #region Properties

        public BaseAttachableDamageSourceConfig DamageSourceConfig => m_damageSourceConfig;

        #endregion

        #region Methods

        /// <summary>
        /// The source argument is not read; every call returns a new AttachableDamage sharing this
        /// config.
        /// </summary>
        public override BaseDamage Create(IDamageSource source)
            => new AttachableDamage(this);

        #endregion
    }
}
