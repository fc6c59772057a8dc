/*
 * Action that clears the enemies of the listed spawners. Each id is resolved to a BaseEnemySpawner
 * whose DestroySpawned is called; an id that resolves to nothing logs an error naming this config,
 * and the loop moves on.
 */
using Oblelin.Engine;
using UnityEngine;

namespace Game.Combat.Missions
{
    [CreateAssetMenu(fileName = nameof(DestroySpawnedEnemyActionConfig), menuName = "Oblelin/Config/Actions/DestroySpawnedEnemyActionConfig")]
    public class DestroySpawnedEnemyActionConfig : ActionConfig
    {
        [SerializeField, Reference(null)] private UniqueId[] m_spawners;

        public override void ExecuteAction()
        {
            foreach (var uniqueId in m_spawners)
            {
                if (uniqueId.TryGetMonoComponent(out BaseEnemySpawner spawner))
                    spawner.DestroySpawned();
                else
                    Debug.LogError("Invalid spawner in config " + name);
            }
        }
    }
}
