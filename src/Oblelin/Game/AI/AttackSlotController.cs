/*
 * Hands out attack slots to attackers. Subclasses fill m_slots in SetupSlots at Start, mapping
 * each slot to its occupant or to null. TryGetAttackSlot gives the caller the free slot nearest to
 * it and records the caller as the occupant; FreeSlot clears that occupant.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class AttackSlotController : MonoBehaviour
    {
        protected Dictionary<AttackSlot, GameObject> m_slots = new();

        protected abstract void SetupSlots();

        private void Start()
        {
            SetupSlots();
        }

        public bool TryGetAttackSlot(GameObject go, out AttackSlot slot)
        {
            float bestDistance = float.PositiveInfinity;
            slot = null;
            
            bool result = false;
            foreach (var keyValuePair in m_slots)
            {
                // Occupied slots are skipped. Squared distance keeps the same ordering without a
                // square root.
                if (keyValuePair.Value != null)
                {
                    continue;
                }
                
                float distance = Vector3.SqrMagnitude(go.transform.position - keyValuePair.Key.Position);
                if (distance < bestDistance)
                {
                    result = true;
                    slot = keyValuePair.Key;
                    bestDistance = distance;
                }
            }

            // When every slot is taken, result stays false and slot stays null.
            if (result)
            {
                m_slots[slot] = go;
            }

            return result;
        }

        public void FreeSlot(AttackSlot slot)
        {
            if (!m_slots.ContainsKey(slot))
            {
                return;
            }

            m_slots[slot] = null;
        }
    }
}
