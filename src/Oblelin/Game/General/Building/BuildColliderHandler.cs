/*
 * Tracks the colliders on the layers in m_layerMask that overlap this object's box. When none
 * remain, it turns the box into a solid collider, raises ColliderIsEmpty once and removes itself.
 * Start seeds the set with a physics box query, and the trigger callbacks then add and remove
 * entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Oblelin.Game.General.Building
{
    public class BuildColliderHandler : MonoBehaviour
    {
        [SerializeField] private LayerMask m_layerMask;
        public event Action ColliderIsEmpty;

        /// <summary>
        /// A set, so a collider found by both Start and OnTriggerEnter is counted once.
        /// </summary>
        private HashSet<Collider> m_inisideColliders = new HashSet<Collider>();

        private void OnTriggerEnter(Collider other)
        {
            if (IsValidLayer(other))
            {
                m_inisideColliders.Add(other);
            }
        }

        private bool IsValidLayer(Collider other)
        {
            int otherLayer = other.gameObject.layer;
            // For example, layer 8 gives mask 256, which passes only if bit 8 is set in
            // m_layerMask.
            int mask = 1 << otherLayer;

            return (m_layerMask & mask) == mask;
        }

        private void OnTriggerExit(Collider other)
        {
            if (IsValidLayer(other))
            {
                m_inisideColliders.Remove(other);
            }
        }

        private void Start()
        {
            BoxCollider collider = GetComponent<BoxCollider>();

            // Builds the box's world centre and half extents, which OverlapBox expects, from the
            // collider's local centre and size scaled by lossyScale.
            var centerPosition = transform.localRotation * collider.center;
            centerPosition = Vector3.Scale(centerPosition, transform.lossyScale);
            var checkPosition = transform.position + centerPosition;

            Vector3 size = Vector3.Scale(collider.size / 2, transform.lossyScale);

            var colliders = Physics.OverlapBox(checkPosition, size, transform.rotation);
            foreach (var col in colliders)
            {
                OnTriggerEnter(col);
            }
        }

        private void Update()
        {
            // Drops destroyed, disabled or inactive colliders, for which no exit event may arrive.
            m_inisideColliders.RemoveWhere(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
            if (m_inisideColliders.Count == 0)
            {
                GetComponent<BoxCollider>().isTrigger = false;

                ColliderIsEmpty?.Invoke();
                // Clearing the handlers means a later invoke cannot reach them again.
                // Destroy(this) removes only this component.
                ColliderIsEmpty = null;

                Destroy(this);
            }
        }
    }
}
