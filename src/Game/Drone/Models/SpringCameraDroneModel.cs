/*
 * Spring drone model variant that adds nothing to the shared movement and rotation references.
 */
using UnityEngine;

namespace Game.Drone.Models
{
    public class SpringCameraDroneModel : BaseSpringDroneModel
    {
    }
}
