using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public static class EscortPayloadRef
    {
        /// <summary>
        /// Marks a scene object as an escort mission's payload, the kind a [Reference] field of this type may point at.
        /// </summary>
        public class EscortPayloadAuth : MonoBehaviour
        {
        }
    }
}
