using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public static class EscortEnemySpawnPointRef
    {
        /// <summary>
        /// Marks a scene object as an escort mission's enemy spawn point, the kind a [Reference] field of this type may point at.
        /// </summary>
        public class EscortEnemySpawnPointAuth : MonoBehaviour
        {
        }
    }
}
