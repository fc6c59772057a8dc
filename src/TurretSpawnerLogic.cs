/*
 * Spawns a HyperCube turret half a unit above this point, with the spawner's rotation, and tracks
 * the newest one so it can be hidden or checked. HasTurret is true only while that turret object
 * exists and reports itself alive.
 */
using UnityEngine;

public class TurretSpawnerLogic : MonoBehaviour
{
    [SerializeField] private GameObject m_turretPrefab;    
    private HyperCubeTurretLogic m_turretLogic;

    private const float TURRET_Y_OFFSET = 0.5f;
    
    public void SpawnTurret()
    {
        Vector3 spawnPosition = transform.position;
        spawnPosition.y += TURRET_Y_OFFSET;
        GameObject hyperCubeTurret = Instantiate(m_turretPrefab, spawnPosition, transform.rotation);
        // Only the latest turret is kept; an earlier one is no longer tracked.
        m_turretLogic = hyperCubeTurret.GetComponent<HyperCubeTurretLogic>();
    }

    public void DisableTurret()
    {
        if (m_turretLogic)
        {
            m_turretLogic.gameObject.SetActive(false);
        }
    }

    public bool HasTurret()
    {
        return m_turretLogic && m_turretLogic.IsAlive;
    }
}
