/*
 * Sets up attack slots around a collider by probing at fixed angle steps from outside its bounds
 * and keeping each distinct contact point in local space.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class GridAttackSlot : AttackSlotController
    {
        [SerializeField] private Collider m_collider;
        [SerializeField] private int m_slotCount = 10;

        protected override void SetupSlots()
        {
            Bounds bounds = m_collider.bounds;

            float maxSize = bounds.size.x > bounds.size.z ? bounds.size.x : bounds.size.z;
            maxSize *= 2; //get the size as an entire radius instead of just a half radius.

            // This is integer division: 10 slots give 36 degree steps, but 7 slots give 51 degree
            // steps and 8 angles, up to 357.
            int interval = (360 / m_slotCount);

            for (int i = 0; i < 360; i += interval)
            {
                int angle = (i);
                float radian = angle * Mathf.Deg2Rad;

                Vector3 slotPosition = new Vector3(Mathf.Sin(radian) * maxSize, 0, Mathf.Cos(radian) * maxSize) + transform.position;
                // Twice the widest side puts the probe outside the collider, so the closest point
                // lands on its surface.
                slotPosition = m_collider.ClosestPoint(slotPosition);
                slotPosition = transform.InverseTransformPoint(slotPosition);
                bool isDuplicate = false;

                foreach (AttackSlot slot in m_slots.Keys)
                {
                    // Probes facing the same face can reach the same surface point, and Unity's
                    // Vector3 equality is approximate, so near matches are dropped too.
                    if (slot.LocalPosition == slotPosition)
                    {
                        isDuplicate = true;
                        break;
                    }
                }

                if (!isDuplicate)
                {
                    m_slots.Add(new AttackSlot()
                    {
                        LocalPosition = slotPosition,
                        Target = transform
                    }, null);
                }
            }
        }
    }
}
