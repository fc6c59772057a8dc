/*
 * ScriptableObject base that supplies a stat's display name and its current value text.
 */
using UnityEngine;

namespace Game.Drone.UI
{
    public abstract class StatsGetterBase : ScriptableObject
    {
        public abstract string StatsName { get; }
        public abstract string StatsValue { get; }
    }
}
