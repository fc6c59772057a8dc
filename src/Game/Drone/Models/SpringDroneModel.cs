/*
 * Spring drone model that adds an inspector-assigned combat logic reference to the movement and
 * rotation ones.
 */
using UnityEngine;

namespace Game.Drone.Models
{
    public class SpringDroneModel : BaseSpringDroneModel
    {
        [SerializeField] private SpringDroneCombatLogic m_droneCombatLogic;

        public SpringDroneCombatLogic DroneCombatLogic => m_droneCombatLogic;
    }
}
