/*
 * Config action that runs point-of-interest generation on the world map through WorldMapData. It
 * passes the asset's zone together with its POI-type and mission-type masks.
 */
using Oblelin.Engine;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.WorldMap;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/Actions/WorldMapGenerateActionConfig")]
public class WorldMapGenerateActionConfig : ActionConfig
{
    [Tooltip("Set it to None to run PoI generate for all zones")]
    [SerializeField]
    private ZoneConfig m_zoneConfig;
    [SerializeField]
    private PointOfInterestTypeMask m_poiMask;

    [SerializeField]
    private MissionTypeMask m_missionTypeMask;

    public override void ExecuteAction()
    {
        // The zone is passed unchanged, so WorldMapData decides how a None zone is handled.
        WorldMapData.Instance.GeneratePoI(m_zoneConfig, m_poiMask, m_missionTypeMask);
    }
}
