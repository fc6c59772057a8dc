/*
 * Bullet settings shared by bullet damage-source configs: the model, how many collisions are
 * allowed, travel distance and whether rotation on all three axes is allowed.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public abstract class BaseBulletConfig<T> : BaseDamageSourceConfig where T : BulletModel
    {
        #region Fields

        [SerializeField] private T m_model;
        /// <summary>
        /// Min(1) keeps the inspector value at one collision or more.
        /// </summary>
        [SerializeField, Min(1)] private int m_maxCollisionsCount = 1;
        [SerializeField, Min(0)] private float m_distance;
        [SerializeField] private bool m_allowXyzRotation;

        #endregion Fields

        #region Properties

        public T Model => m_model;
        public int MaxCollisionsCount => m_maxCollisionsCount;
        
        public virtual float Distance => m_distance;
        /// <summary>
        /// Squared from the field rather than from Distance, so an override of Distance leaves it
        /// unchanged; 4 gives 16.
        /// </summary>
        public float SqrDistance => m_distance * m_distance;
        public bool AllowXyzRotation => m_allowXyzRotation;

        #endregion Properties
    }

    public abstract class BaseBulletConfig : BaseBulletConfig<BulletModel>
    {
    }
}
