/*
 * Spins a transform by adding m_rotationSpeed degrees per second to its Euler angles on each Run.
 * For example, (0,90,0) makes a quarter turn each second.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class RotateTriggerAction : BaseTriggerAction
    {
        [SerializeField] Vector3 m_rotationSpeed = Vector3.zero;
        [SerializeField] Transform m_transform;

        public override bool Run(Trigger trigger)
        {
            m_transform.eulerAngles += m_rotationSpeed * Time.deltaTime;
            return false;
        }
    }
}
