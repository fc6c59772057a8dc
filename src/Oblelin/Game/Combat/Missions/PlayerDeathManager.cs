/*
 * Restarts play when the player dies. On each zone load it subscribes to the player's
 * BaseDamageable death event. A death disables enemies, waits the configured delay, clears the
 * quest, inventory, equipment and game-state singletons, reinitialises game state and reloads the
 * current zone.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.AI;
using Oblelin.Game.Equipment;
using Oblelin.Game.Storage;
using UnityEngine;
using System.Collections;
using System.Threading.Tasks;

namespace Oblelin.Game.Combat.Missions
{
    public class PlayerDeathManager : MonoBehaviour
    {
        private BaseDamageable m_player;

        protected void Awake()
        {
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }

        private void OnZoneLoaded(Zone zone)
        {
            m_player = Singleton<GameData>.Instance.Player.GetComponent<BaseDamageable>();
            // Removing before adding keeps a single subscription if the same damageable survives
            // several zone loads.
            m_player.DeathEvent -= PlayerOnDeath;
            m_player.DeathEvent += PlayerOnDeath;
        }

        private void PlayerOnDeath()
        {
            StartCoroutine(PlayerDeathSequence());
        }

        private IEnumerator PlayerDeathSequence()
        {
            CombatManager.Instance.DisableEnemies();
            // WaitForSeconds counts scaled time, so the delay stretches while time is slowed.
            yield return new WaitForSeconds(MissionSystemConfiguration.Instance.PlayerDeathDelay);
            m_player.DeathEvent -= PlayerOnDeath;
            // Restart is not awaited; exceptions from its task go to UnityDebugCatch.
            Restart().UnityDebugCatch<System.Exception>();
        }

        private async Task Restart()
        {
            QuestManager.Instance.Clear();
            InventorySystem.Instance.Clear();
            EquipmentAssignSystem.Instance.Clear();

            GameStateManager.Instance.Clear();
            
            // Init is awaited before the reload so the zone loads against freshly initialised
            // state; if that reload raises ON_AFTER_ZONE_LOAD, OnZoneLoaded subscribes to the new
            // player.
            await GameStateManager.Instance.Init();
            await ZoneManager.Instance.LoadZone(ZoneManager.Instance.CurrentZone, null, true);
        }

        private void OnDestroy()
        {
            if(m_player != null)
            {
                m_player.DeathEvent -= PlayerOnDeath;
            }
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }
    }
}
