using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public static class MissionWaypointRef
    {
        /// <summary>
        /// Marks a scene object as a mission waypoint, the kind a [Reference] field of this type may point at.
        /// </summary>
        public class MissionWaypointAuth : MonoBehaviour
        {
        }
    }
}
