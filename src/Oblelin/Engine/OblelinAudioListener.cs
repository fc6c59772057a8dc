/*
 * Moves the Wwise listener each late frame to the point sound should be heard from. That point is
 * an active AudioListenerTarget if there is one, otherwise the player, or the build-mode camera's
 * target while the game state is BasePlanning. The camera, player and camera-state holder are
 * tracked through event-bus notifications, with the camera and camera state seeded in Awake in
 * case they already exist. Orientation comes from the camera's right axis, so no branch moves the
 * listener without a camera.
 */
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
namespace Oblelin.Engine
{
    public class OblelinAudioListener : MonoBehaviour
    {
        [SerializeField]
        [TooltipAttribute("Should be a separate GameObject so it could be placed in correct position")]
        private AkAudioListener m_listener;
        private Transform m_cameraTransform;
        private Transform m_listenerTransform;
        private Transform m_playerTransform;
        OblelinCinemachineState m_cinemachineState;
        GameState m_currentGameState;
        private void Awake()
        {
            // Subscribing in Awake and removing in OnDestroy keeps these references current even
            // while the component is disabled.
            EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
            EventBus.AddListener<Camera>(AudioSystemEvents.CAMERA_CREATED, OnCameraCreated);
            EventBus.AddListener<Camera>(AudioSystemEvents.CAMERA_DESTROYED, OnCameraDestroyed);
            EventBus.AddListener<OblelinCinemachineState>(AudioSystemEvents.CINEMACHINE_STATE_CREATED, OnCinemachineStateCreated);
            EventBus.AddListener<OblelinCinemachineState>(AudioSystemEvents.CINEMACHINE_STATE_DESTROYED, OnCinemachineStateDestroyed);
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
            var camera = OblelinAudioCamera.Instance;
            if (camera != null)
            {
                m_cameraTransform = camera.transform;
            }
            m_cinemachineState = OblelinCinemachineState.Instance;
        }
        private void OnDestroy()
        {
            EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
            EventBus.RemoveListener<Camera>(AudioSystemEvents.CAMERA_CREATED, OnCameraCreated);
            EventBus.RemoveListener<Camera>(AudioSystemEvents.CAMERA_DESTROYED, OnCameraDestroyed);
            EventBus.RemoveListener<OblelinCinemachineState>(AudioSystemEvents.CINEMACHINE_STATE_CREATED, OnCinemachineStateCreated);
            EventBus.RemoveListener<OblelinCinemachineState>(AudioSystemEvents.CINEMACHINE_STATE_DESTROYED, OnCinemachineStateDestroyed);
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
        }
        private void Start()
        {
            // LateUpdate relies on this cached transform, which Start fills before any LateUpdate
            // runs.
            m_listenerTransform = m_listener.transform;
        }
        private void OnPlayerCreated()
        {
            GameData.Instance.TryGetPlayer(out var player);
            m_playerTransform = player.transform;
        }
        private void OnCameraCreated(Camera camera)
        {
            m_cameraTransform = camera.transform;
        }
        private void OnCinemachineStateCreated(OblelinCinemachineState cinemachineState)
        {
            m_cinemachineState = cinemachineState;
        }
        private void OnCinemachineStateDestroyed(OblelinCinemachineState cinemachineState)
        {
            // Clears the reference only when the destroyed holder is the one in use, so a
            // replacement that announced itself first is not lost.
            if (cinemachineState == m_cinemachineState)
            {
                m_cinemachineState = null;
            }
        }
        private void OnCameraDestroyed(Camera camera)
        {
            // Compares by transform, so a different camera going away leaves the current one in
            // place.
            if (camera.transform == m_cameraTransform)
            {
                m_cameraTransform = null;
            }
        }
        private void OnGameStateChanged(GameStateChangeData data)
        {
            // Until the first state change arrives, this field holds the enum's default value.
            m_currentGameState = data.AfterState;
        }
        private void LateUpdate()
        {
            // An active AudioListenerTarget overrides the game-state choice below.
            Transform target = AudioListenerTarget.GetCurrent();
            if (target != null)
            {
                FollowTarget(target);
            }
            else if (m_currentGameState != GameState.BasePlanning)
            {
                NormalGameState();
            }
            else
            {
                BuildModeGameState();
            }
        }
        private void FollowTarget(Transform transform)
        {
            if (m_cameraTransform == null)
            {
                return;
            }
            m_listenerTransform.position = transform.position;
            SetRotation();
        }
        private void BuildModeGameState()
        {
            if (m_playerTransform == null || m_cameraTransform == null || m_cinemachineState == null)
            {
                return;
            }
            // In build mode the listener sits at the build-mode camera's Target, although the
            // guard above still requires a known player.
            var newPosition = m_cinemachineState.BuildModeCamera.Target;
            m_listenerTransform.position = newPosition.position;
            SetRotation();
        }
        private void NormalGameState()
        {
            if (m_playerTransform == null || m_cameraTransform == null)
            {
                return;
            }
            m_listenerTransform.position = m_playerTransform.position;
            SetRotation();
        }
        /// <summary>
        /// Keeps the listener facing world +Z and rolls it with the camera's right axis, using up =
        /// Z cross camera-right. An unrotated camera with right (1,0,0) gives up (0,1,0), so the
        /// listener has no rotation. A camera rolled so that right is (0,1,0) gives up (-1,0,0).
        /// </summary>
        private void SetRotation()
        {
            var camRight = m_cameraTransform.right;
            var camUp = Vector3.Cross(Vector3.forward, camRight);
            m_listenerTransform.rotation = Quaternion.LookRotation(Vector3.forward, camUp);
        }
    }
}
