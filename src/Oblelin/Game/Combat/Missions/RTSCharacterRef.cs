using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public static class RTSCharacterRef
    {
        /// <summary>
        /// Marks a scene object as a character that waves can target, the kind a [Reference] field of this type may point at.
        /// </summary>
        public class RTSCharacterAuth : MonoBehaviour
        {
        }
    }
}
