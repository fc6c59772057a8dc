/*
 * Moves a transform down onto the floor with one downward raycast, then adds a fixed offset. The
 * trigger action applies this to the trigger's own transform on each Run.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class AttachToFloor
    {
        /// <summary>
        /// One static single-hit buffer is shared by every instance.
        /// </summary>
        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(1);

        [Min(0)] [SerializeField] private float m_maxDistance = 10;
        [Min(0)] [SerializeField] private float m_raycastOffset = 0.5f;
        [SerializeField] private LayerMask m_layerMask;
        [SerializeField] private Vector3 m_offset;
        
        public void Execute(Transform transform)
        {
            // The ray starts m_raycastOffset above the transform and is lengthened by the same
            // amount, so it still reaches m_maxDistance below the original position. Example:
            // offset 0.5 and max 10 cast from 0.5 up for 10.5 units.
            var start = transform.position + Vector3.up * m_raycastOffset;
            var max = m_maxDistance + m_raycastOffset;
            NON_ALLOC_RAYCAST.RayCast(start, Vector3.down, max, m_layerMask);
            if (NON_ALLOC_RAYCAST.Empty)
            {
                // With no hit, the transform drops the full m_maxDistance and then gets the offset
                // added.
                transform.position += Vector3.down * m_maxDistance + m_offset;
                return;
            }

            transform.position = NON_ALLOC_RAYCAST.Results[0].Point + m_offset;
            // Cleared so the shared buffer holds no stale hit for the next call.
            NON_ALLOC_RAYCAST.Clear();
        }
    }
    
    [Serializable]
    public class AttachToFloorTriggerAction : BaseTriggerAction
    {
        [SerializeField]
        private AttachToFloor m_attachToFloor;
        
        public override bool Run(Trigger trigger)
        {
            m_attachToFloor.Execute(trigger.transform);
            return false;
        }
    }
}
