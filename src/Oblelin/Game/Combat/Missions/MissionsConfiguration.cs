/*
 * Project-wide singleton asset, created from the asset menu, that exposes one serialized
 * BuildingConfig through MissionFailTeleportTarget.
 */
using Oblelin.Engine;
using Oblelin.Game.Building;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [CreateAssetMenu(menuName = "Oblelin/MissionsConfiguration")]
    public class MissionsConfiguration : SingletonScriptableObject<MissionsConfiguration>
    {
        [SerializeField] private BuildingConfig m_missionFailTeleportTarget;
        
        public BuildingConfig MissionFailTeleportTarget => m_missionFailTeleportTarget;
    }
}
