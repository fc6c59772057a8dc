using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Attack slots that can be hand placed, and are generated via bottons in the editor
    /// Useful for boss battles where all levels the size of rooms are not consistent
    /// </summary>
    public class ManualAttackSlot : AttackSlotController
    {
        /// <summary>
        /// Max slot count possible
        /// </summary>
        [SerializeField, Min(1)]
        private int m_slotCount;

        /// <summary>
        /// Currently registered attack points
        /// </summary>
        [SerializeField]
        private Transform[] m_attackPoints = Array.Empty<Transform>();

        /// <summary>
        /// Generates attack points evenly around the collider until the max slot count is reached
        /// </summary>
        private void GeneratePoints()
        {
            // Assumes a Collider on this object; ClosestPoint further down needs it.
            var col = GetComponent<Collider>();
            var bounds = col.bounds;
            // The ring radius is twice the larger horizontal extent, so every point starts outside
            // the collider. ClosestPoint then pulls it onto the surface.
            var maxLength = bounds.size.x > bounds.size.z ? bounds.size.x : bounds.size.z;
            maxLength *= 2f;

            // Integer division. With 7 slots the step is 51 degrees, so the loop visits 0, 51, …
            // 306 and the index cap stops it at 7 points.
            var degOffset = 360 / m_slotCount;

            // Old points are destroyed before the resize so that no orphaned children stay under
            // this transform.
            for (var z = 0; z < m_attackPoints.Length; z++)
            {
                if (m_attackPoints[z] != null)
                {
                    Destroy(m_attackPoints[z].gameObject);
                }
            }

            Array.Resize(ref m_attackPoints, m_slotCount);
            
            var index = 0;

            for (var i = 0; i < 360 && index < m_slotCount; i += degOffset)
            {
                // Sin drives x and cos drives z, so angle 0 lies along local +z of the world axes.
                var z = (i * Mathf.Deg2Rad);
                var position = new Vector3(Mathf.Sin(z) * maxLength, 0f, Mathf.Cos(z) * maxLength) + transform.position;
                position = col.ClosestPoint(position);
                var m_attackPointGO = new GameObject($"Attack Slot - {index}");
                var attackPoint = m_attackPointGO.transform;
                attackPoint.parent = transform;
                attackPoint.position = position;
                m_attackPoints[index] = attackPoint;
                index++;
            }
        }

        /// <summary>
        /// Sets up the attack slots with proper positions
        /// </summary>
        protected override void SetupSlots()
        {
            foreach (var m_attackPoint in m_attackPoints)
            {
                // Stores the point relative to this transform, so the slot follows the target when
                // it moves.
                m_slots.Add(new AttackSlot { LocalPosition = m_attackPoint.localPosition, Target = transform }, null);
            }
        }
    }
}
