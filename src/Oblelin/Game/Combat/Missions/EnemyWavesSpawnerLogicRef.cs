using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public static class EnemyWavesSpawnerLogicRef
    {
        /// <summary>
        /// Marks a scene object as an enemy wave spawner, the kind a [Reference] field of this type may point at.
        /// </summary>
        public class EnemyWavesSpawnerLogicAuth : MonoBehaviour
        {
        }
    }
}
