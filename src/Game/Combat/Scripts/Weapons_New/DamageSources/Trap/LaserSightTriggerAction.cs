/*
 * Casts a ray from a transform along its forward axis against the trigger's layer mask and
 * stretches a VFX Graph beam to the distance of the first sorted hit. When nothing is hit, the
 * beam uses the configured maximum distance. Run returns false, so the action does its work in a
 * single call.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class LaserSightTriggerAction : BaseTriggerAction
    {
        private const float MAX_DISTANCE = 100.0f;
        
        /// <summary>
        /// Static, so every instance shares one buffer. Run clears it after reading a hit, so the
        /// next cast starts empty.
        /// </summary>
        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(2);

        private static readonly int LENGTH_ID = Shader.PropertyToID("Length");
        private static readonly int BOUNDS_CENTER_ID = Shader.PropertyToID("AABox_center");
        private static readonly int BOUNDS_SIZE_ID = Shader.PropertyToID("AABox_size");
        [SerializeField] [Min(0.0f)] private float m_maxDistance = MAX_DISTANCE;
        [SerializeField] private VisualEffect m_visualEffect;
        [SerializeField] private Transform m_transform;

        public override bool Run(Trigger trigger)
        {
            Vector3 position = m_transform.position;
            Vector3 forward = m_transform.forward;
            float maxDistance = m_maxDistance;
            

            NON_ALLOC_RAYCAST.RayCast(position, forward, maxDistance, trigger.LayerMask);

            // Used when the cast finds nothing: the beam runs the full m_maxDistance.
            float distance = maxDistance;
            
            if (NON_ALLOC_RAYCAST.NotEmpty)
            {
                NON_ALLOC_RAYCAST.Sort();
                      
                distance = NON_ALLOC_RAYCAST.Results[0].Distance;

                NON_ALLOC_RAYCAST.Clear();
            }
            
            
            m_visualEffect.SetFloat(LENGTH_ID, distance);
            // The bounds form a zero-width box along local Z, from 0 to distance. For example,
            // distance 8 gives center (0,0,4) and size (0,0,8).
            m_visualEffect.SetVector3(BOUNDS_CENTER_ID, new Vector3(0.0f, 0.0f, distance * 0.5f));
            m_visualEffect.SetVector3(BOUNDS_SIZE_ID, new Vector3(0.0f, 0.0f, distance));
            
            return false;
        }
    }
}
