/*
 * Serializable reference to a weapon container transform, identified by the hash of its name.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    [Serializable] internal struct ContainerData
    {
        [SerializeField] private Transform m_transform;
        /// <summary>
        /// Same name gives the same Id, so renaming the transform changes its key.
        /// </summary>
        public int Id => GetHashCode();
        public Transform Transform => m_transform;

        public override int GetHashCode()
        {
            return Animator.StringToHash(m_transform.name);
        }
    }
}
