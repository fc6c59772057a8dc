/*
 * Moves a transform toward another transform's current position at m_speed units per second, never
 * overshooting, one step per Run call.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class MoveToTriggerAction : BaseTriggerAction
    {
        [SerializeField] [Min(0.02f)] private float m_speed = 5.0f;
        
        [SerializeField] private Transform m_transform;
        [SerializeField] private Transform m_to;
        
        public override bool Run(Trigger trigger)
        {
            Vector3 position = m_transform.position;
            Vector3 to = m_to.position;
            
            // For example, speed 5 at 0.02 s per frame moves at most 0.1 units. The target is
            // reread on each call, so it may be moving.
            position = Vector3.MoveTowards(position, to, m_speed * Time.deltaTime);

            m_transform.position = position;
            
            return false;
        }
    }
}
