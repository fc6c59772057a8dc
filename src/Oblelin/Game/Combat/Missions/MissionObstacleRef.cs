using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public static class MissionObstacleRef
    {
        /// <summary>
        /// Marks a scene object as a mission obstacle, the kind a [Reference] field of this type may point at.
        /// </summary>
        public class MissionObstacleAuth : MonoBehaviour
        {
        }
    }
}
