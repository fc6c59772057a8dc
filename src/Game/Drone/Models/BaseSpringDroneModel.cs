/*
 * Holds the inspector-assigned movement and rotation logic references shared by spring drone
 * models, exposed as read-only properties.
 */
using UnityEngine;

namespace Game.Drone.Models
{
    public abstract class BaseSpringDroneModel : MonoBehaviour
    {
        [SerializeField] private SpringDroneMovementLogic m_droneMovementLogic;
        [SerializeField] private SpringDroneRotateLogic m_droneRotateLogic;

        public SpringDroneMovementLogic DroneMovementLogic => m_droneMovementLogic;
        public SpringDroneRotateLogic DroneRotateLogic => m_droneRotateLogic;
    }
}
