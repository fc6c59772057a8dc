/*
 * Holds three inspector-editable delays, for mission success, mission failure and player death, in
 * an asset created from the editor menu, and exposes them as read-only properties.
 */
using Oblelin.Engine;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/Mission/Mission System Configuration")]
public class MissionSystemConfiguration : SingletonScriptableObject<MissionSystemConfiguration>
{
    [SerializeField]
    private float m_missionSuccessDelay = 1f;
    [SerializeField]
    private float m_missionFailedDelay = 1f;
    [SerializeField]
    private float m_playerDeathDelay = 2.5f;

    public float MissionSuccessDelay => m_missionSuccessDelay;
    public float MissionFailedDelay => m_missionFailedDelay;
    public float PlayerDeathDelay => m_playerDeathDelay;
}
