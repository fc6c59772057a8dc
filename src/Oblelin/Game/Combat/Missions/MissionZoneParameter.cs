/*
 * Carries the mission config, target objective and point of interest through zone loading;
 * MissionZoneSystem reads it and passes all three to MissionLogic.Init.
 */
using Oblelin.Engine;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;
using UnityEngine.Rendering;
using Oblelin.Game.WorldMap;

namespace Oblelin.Game.Combat.Missions
{
    public class MissionZoneParameter : IZoneLoadingParameter
    {
        public MissionConfig Config { get; set; }
        public MissionObjectiveConfig TargetObjective { get; set; }
        public PointOfInterestData PoI { get; set; }
    }
}
