/*
 * Mission action that spawns one camera drone for the player and keeps it until the mission ends.
 * ExecuteAction creates, initialises and activates the drone, registers its movement with the
 * player's collision resolver and adds a MISSION_OVER listener. That listener unregisters,
 * deactivates and destroys the drone and clears the flag, so a later call can spawn a new one.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Game.Drone;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public class SpawnCameraDroneActionLogic : ActionLogic
    {
        [SerializeField] private SpringCameraDroneConfig m_cameraDroneConfig;

        private DronesResolveCollisionLogic m_dronesResolveCollisionLogic;
        private bool m_droneActivated;
        private BaseSpringDroneLogic m_drone;

        public override void ExecuteAction()
        {
            if(!Singleton<GameData>.Instance.TryGetPlayer(out var playerGo))
            {
                return;
            }

            // Each action instance holds at most one drone; repeat calls do nothing while it is
            // active.
            if(m_droneActivated)
            {
                return;
            }

            var player = playerGo.GetComponent<global::Game.General.Scripts.Player.PlayerCharacterLogic>();
            // The collision resolver is looked up by the player's hash code.
            m_dronesResolveCollisionLogic = Map<int, DronesResolveCollisionLogic>.Get(player.GetHashCode());

            var drone = m_cameraDroneConfig.Create();
            drone.Owner = new MapNullable<BaseCharacterLogic>(player);
            drone.SetPosition(player.transform.position);
            // Owner and position are set before Init, and Init runs before Activate.
            drone.Init();
            drone.Activate();
            m_dronesResolveCollisionLogic.Add(drone.DroneMovementLogic);
            m_drone = drone;
            m_droneActivated = true;
            // Subscribed only once a drone exists, so MissionOver has one to remove whenever the
            // flag is set.
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, MissionOver);
        }

        private void MissionOver(MissionData missionData)
        {
            if (!m_droneActivated)
            {
                return;
            }

            // The movement logic leaves the resolver before the drone is deactivated and its
            // GameObject destroyed.
            m_dronesResolveCollisionLogic.Remove(m_drone.DroneMovementLogic);
            m_drone.Deactivate();
            Destroy(m_drone.gameObject);
            m_droneActivated = false;
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, MissionOver);

        }
    }
}
