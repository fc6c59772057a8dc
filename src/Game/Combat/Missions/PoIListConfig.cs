/*
 * Weighted list asset of prefabs that PoI spawners instantiate.
 */
using Game.Combat.Scripts.Missions.Spawn;
using UnityEngine;

namespace Game.Combat.Missions
{
    [CreateAssetMenu(fileName = nameof(PoIListConfig), menuName = "Oblelin/Missions/PoIListConfig", order = 0)]
    public class PoIListConfig : WeightedListConfig<GameObject>
    {
    }
}
