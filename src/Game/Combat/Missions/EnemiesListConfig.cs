/*
 * Weighted list asset of AI character configs from which enemy spawners draw their creatures.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Missions.Spawn;
using UnityEngine;

namespace Game.Combat.Missions
{
    [CreateAssetMenu(fileName = nameof(EnemiesListConfig), menuName = "Oblelin/Missions/EnemySpawnConfig", order = 0)]
    public class EnemiesListConfig : WeightedListConfig<AICharacterEntityConfig>
    { }
}
