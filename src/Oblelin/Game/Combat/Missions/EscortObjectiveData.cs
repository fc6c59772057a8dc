/*
 * Runtime progress state for an escort objective, plus the bus events used to send the payload
 * toward a waypoint transform and to signal its arrival. Progress is kept as a distance along the
 * path and exposed as a 0 to 1 fraction.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public static class EscortEvents
    {
        public static readonly EventBusEvent<Transform> MOVE_TO_WAYPOINT = new EventBusEvent<Transform>();
        public static readonly EventBusEvent ARRIVED = new EventBusEvent();
    }

    public class EscortObjectiveData : MissionObjectiveData
    {
        public int TargetWaypointIndex { get; set; } = 0;
        public float[] WaypointDistances { get; set; }
        public float PathLength { get; set; }
        public float CurrentDistance { get; set; }
        /// <summary>
        /// Clamped ratio of distance covered to total path length; for example, 30 of 120 gives
        /// 0.25, and overshoot past the end reads as 1.
        /// </summary>
        public float NormalizedProgress => Mathf.Clamp01(CurrentDistance / PathLength);

        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new EscortObjectiveLogic(this, configNode);
        }
    }
}
