/*
 * Serializable, inspector-editable damage and explosion parameters, with a concrete projectile
 * subclass Unity can instantiate.
 */
using UnityEngine;
using System;

namespace Fracturing
{
    [Serializable]
    public abstract class DHandler
    {
        public float DamageRadius
        {
            get { return m_damageRadius; }
            set { m_damageRadius = value;}
        }

        public float ExplosionPower
        {
            get { return m_explosionPower; }
            set { m_explosionPower = value;}
        }

        public float Damage
        {
            get { return m_damage; }
            set { m_damage = value; }
        }

        public float UpwardsModifier
        {
            get { return m_upwardsModifier; }
            set { m_upwardsModifier = value; }
        }

        /// <summary>
        /// Min limits only inspector edits; the property setters store any value, including zero or
        /// negatives.
        /// </summary>
        [SerializeField] [Min(0.000001f)] private float m_damageRadius = 1;
        [SerializeField] [Min(0)] private float m_explosionPower = 100;
        [SerializeField] [Min(0.000001f)] private float m_damage = 100;
        [SerializeField] [Min(0.000001f)] private float m_upwardsModifier = 1;
    }

    /// <summary>
    /// Adds nothing; being non-abstract lets Unity's serializer create instances where the abstract
    /// base cannot.
    /// </summary>
    [Serializable]
    public class ProjectileDHandler : DHandler
    {

    }
}
