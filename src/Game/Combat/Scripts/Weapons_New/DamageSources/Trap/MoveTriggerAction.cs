/*
 * Translates a transform by a constant velocity on each Run, scaled by frame time. The velocity is
 * applied either in world axes or in the transform's own axes.
 */
using System;
using Cinemachine.Utility;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class MoveTriggerAction : BaseTriggerAction
    {
        [SerializeField] private Transform m_transform;
        [SerializeField] private Vector3 m_velocity;
        [SerializeField] private bool m_directional;
        [SerializeField] private bool m_projectToPlane;

        public override bool Run(Trigger trigger)
        {
            // Projecting onto the plane whose normal is up drops the vertical part before either
            // branch runs. For example, (1,2,3) becomes (1,0,3).
            Vector3 velocity = m_projectToPlane ? m_velocity.ProjectOntoPlane(Vector3.up) : m_velocity;
            
            if (m_directional)
            {
                // Local mapping: z goes along forward, x along right and y along up, so the motion
                // turns with the transform.
                Vector3 delta = m_transform.forward * velocity.z;
                
                delta += m_transform.right * velocity.x;
                delta += m_transform.up * velocity.y;
                
                m_transform.position += delta * Time.deltaTime;
                
                return false;
            }
            
            m_transform.position += velocity * Time.deltaTime;
            
            return false;
        }
    }
}
