/*
 * Owns a Cinemachine virtual camera that follows the player and is turned on while the player is
 * inside a building. Roof controllers report entries and exits here. An entry switches the camera
 * on except during base planning, while an exit always switches it off, and both announce the
 * change through RoofEvents.PLAYER_IN_BUILDING.
 */
using Cinemachine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    [RequireComponent(typeof(CinemachineVirtualCamera))]
    public class RooflessCameraManager : MonoSingleton<RooflessCameraManager>
    {
        public bool IsPlayerInsideBuilding { get; set; }
        
        private CinemachineVirtualCamera m_camera;
        
        protected override void OnMonoDestroy()
        {
            EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        protected override void OnAwake()
        {
            m_camera = GetComponent<CinemachineVirtualCamera>();
            // The camera starts off; only SwithTo enables it.
            m_camera.enabled = false;
            
            EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        public void SetTarget(Transform target)
        {
            m_camera.m_Follow = target;
            m_camera.m_LookAt = target;
        }
        
        public void SwithTo()
        {
            m_camera.enabled = true;
            EventBus.Dispatch(RoofEvents.PLAYER_IN_BUILDING, true);
        }

        public void SwithFrom()
        {
            m_camera.enabled = false;
            EventBus.Dispatch(RoofEvents.PLAYER_IN_BUILDING, false);
        }
        
        public void OnPlayerEnter()
        {
            // The flag is set even when base planning keeps the camera off.
            IsPlayerInsideBuilding = true;
            if (MonoSingleton<GameStateManager>.Instance.CurrentGameState != GameState.BasePlanning)
                SwithTo();
        }

        public void OnPlayerExit()
        {
            IsPlayerInsideBuilding = false;
            // This dispatches false even if the camera was never switched on.
            SwithFrom();
        }
        
        private void OnPlayerCreated()
        {
            SetupCamera();
        }

        private void SetupCamera()
        {
            CinemachineVirtualCamera cinemachineVirtualCamera = GetComponent<CinemachineVirtualCamera>();

            // Skips the setup when there is no camera component or no player yet.
            if (cinemachineVirtualCamera && Singleton<GameData>.Instance.Player)
            {
                cinemachineVirtualCamera.LookAt =
                    Singleton<GameData>.Instance.Player.transform;
                cinemachineVirtualCamera.Follow =
                    Singleton<GameData>.Instance.Player.transform;
            }
        }
    }
}
