/*
 * Serializable description of a VisualEffect prefab that spawns copies of it, either under a
 * parent using local position and rotation or in world space, and schedules non-persistent copies
 * for destruction after a lifetime. IsNull and IsValid read a stored flag that
 * ValidateVisualEffect refreshes from the prefab reference.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX
{
    [Serializable]
    public struct VFXController
    {
        [SerializeField] private VisualEffect m_visualEffect;
        [SerializeField] private bool m_isPersistent;
        [SerializeField, Min(0f)] private float m_lifeTime;
        /// <summary>
        /// The flag is stored, not derived: only the constructor and ValidateVisualEffect change
        /// it.
        /// </summary>
        [SerializeField] private bool m_isNull;
        
        public bool IsNull => m_isNull;
        public bool IsValid => !IsNull;
        public float LifeTime => m_lifeTime;

        private bool ValidateVisualEffect()
        {
            bool condition = m_visualEffect != null;
            m_isNull = !condition;
            
            return condition;
        } 

        /// <summary>
        /// Starts with no prefab and IsNull set to true.
        /// </summary>
        public VFXController(bool isPersistent)
        {
            m_visualEffect = null;
            m_isPersistent = isPersistent;
            m_lifeTime = 0f;
            m_isNull = true;
        }

        /// <summary>
        /// The short overloads fill in identity rotation, zero local position and the serialized
        /// lifetime.
        /// </summary>
        public VisualEffect Instantiate(Vector3 position) => Instantiate(position, Quaternion.identity);
        public VisualEffect Instantiate(Transform parent) => Instantiate(parent, Vector3.zero, Quaternion.identity);
        public VisualEffect Instantiate(Transform parent, Vector3 position, Quaternion rotation) => Instantiate(parent, position, rotation, m_lifeTime);
        public VisualEffect Instantiate(Vector3 position, Quaternion rotation) => Instantiate(position, rotation, m_lifeTime);
        
        private VisualEffect Instantiate(Transform parent, Vector3 position, Quaternion rotation, float lifeTime)
        {
            // With worldPositionStays false, the position and rotation set next are relative to
            // the parent.
            VisualEffect vfx = UnityEngine.Object.Instantiate(m_visualEffect, parent, false);
            Transform transform = vfx.transform;

            transform.localPosition = position;
            transform.localRotation = rotation;

            // Non-persistent copies are destroyed lifeTime seconds later; a lifetime of 0 removes
            // the copy after the current frame's update.
            if (!m_isPersistent)
                UnityEngine.Object.Destroy(vfx.gameObject, lifeTime);
            
            return vfx;
        }

        public VisualEffect Instantiate(Vector3 position, Quaternion rotation, float lifeTime)
        {
            VisualEffect vfx = UnityEngine.Object.Instantiate(m_visualEffect);
            Transform transform = vfx.transform;

            transform.position = position;
            transform.rotation = rotation;

            if (!m_isPersistent)
                UnityEngine.Object.Destroy(vfx.gameObject, lifeTime);
            
            return vfx;
        }

        private void VisualEffectValueChanged()
        {
            // Recomputes IsNull from whether a prefab is assigned.
            m_isNull = !ValidateVisualEffect();
        }
    }
}
