/*
 * Switches the scene from the dungeon and its cinematic copy to the arena, then teleports the
 * player to the spawn point. It also clears what each enemy spawner created and resets the
 * camera's vertical target.
 */
using Oblelin.Game;
using Game.Combat.Missions;
using UnityEngine;

public class ActivateHypercubeActionLogic : ActionLogic
{
    [SerializeField] GameObject m_dungeon;
    [SerializeField] GameObject m_arena;
    [SerializeField] Transform m_spawnPoint;
    [SerializeField] BaseEnemySpawner[] m_spawners;
    [SerializeField] GameObject m_cinematicDungeon;
    [SerializeField] PlayerCameraLogic m_playerCameraLogic;
    
    public override void ExecuteAction()
    {
        var playerController = GameData.Instance.Player.GetComponent<CharacterController>();
        
        m_cinematicDungeon.SetActive(false);
        m_arena.SetActive(true);
        m_dungeon.SetActive(false);
        // A CharacterController overrides direct position changes while it is enabled, so it is
        // turned off around the teleport.
        playerController.enabled = false;
        playerController.transform.position = m_spawnPoint.position;
        playerController.enabled = true;

        foreach (var spawner in m_spawners)
        {
            spawner.DestroySpawned();
        }
        
        m_playerCameraLogic.ResetCameraTargetY();
    }
}
