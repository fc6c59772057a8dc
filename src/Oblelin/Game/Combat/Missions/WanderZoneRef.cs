using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public static class WanderZoneRef
    {
        /// <summary>
        /// Marks a scene object as a wander zone, the kind a [Reference] field of this type may point at.
        /// </summary>
        public class WanderZoneAuth : MonoBehaviour
        {
        }
    }
}
