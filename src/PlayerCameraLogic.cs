/*
 * Base class for virtual cameras that follow a runtime-created target object whose position is
 * computed by a subclass. On each PLAYER_ON_ANIMATOR_MOVE event, the target moves to
 * GetCameraTarget, but its height is averaged over the last 120 samples to damp vertical motion. A
 * sudden-jump event resets that height history. FOV events set the lens and scale the follow
 * offset inversely with the FOV. The target only moves once the player-created event has supplied
 * the player reference.
 */
using Cinemachine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.CameraSettings;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class PlayerCameraLogic : MonoBehaviour
{
    protected GameObject m_cameraTarget;

    protected GameObject m_player;
    /// <summary>
    /// A rolling window of recent target heights, capped at QUEUE_SIZE entries.
    /// </summary>
    private Queue<float> m_targetPosY = new Queue<float>();
    private const int QUEUE_SIZE = 120;
    private CinemachineVirtualCamera m_cinemachineVirtualCamera;
    private CinemachineTransposer m_transposer;
    private const float Y_OFFSET_FOV_VALUE = 750f;
    private const float Z_OFFSET_FOV_VALUE = -500f;

    protected abstract string GetCameraTargetName();
    protected abstract Vector3 GetCameraTarget();

    public virtual void Start()
    {
        SetupCamera();
        EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        EventBus.AddListener<float>(CameraEvents.SET_FOV, OnFOVChanged);
        EventBus.AddListener(CameraEvents.PLAYER_ON_ANIMATOR_MOVE, UpdateCameraTarget);
        EventBus.AddListener(CameraEvents.PLAYER_POS_Y_SUDDEN_JUMP, ResetCameraTargetY);
    }

    public virtual void OnDestroy()
    {
        if (m_cameraTarget)
        {
            Destroy(m_cameraTarget);
        }

        EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        EventBus.RemoveListener<float>(CameraEvents.SET_FOV, OnFOVChanged);
        EventBus.RemoveListener(CameraEvents.PLAYER_ON_ANIMATOR_MOVE, UpdateCameraTarget);
        EventBus.RemoveListener(CameraEvents.PLAYER_POS_Y_SUDDEN_JUMP, ResetCameraTargetY);
    }

    private void OnPlayerCreated()
    {
        Singleton<GameData>.Instance.TryGetPlayer(out m_player);
    }

    private void OnFOVChanged(float fov)
    {
        m_cinemachineVirtualCamera.m_Lens.FieldOfView = fov;
        // For example, an FOV of 50 gives follow offsets of y 15 and z -10, and an FOV of 25
        // doubles both. A narrower lens therefore places the camera farther back.
        m_transposer.m_FollowOffset.y = Y_OFFSET_FOV_VALUE / fov;
        m_transposer.m_FollowOffset.z = Z_OFFSET_FOV_VALUE / fov;
    }

    private void SetupCamera()
    {
        m_cinemachineVirtualCamera = GetComponent<CinemachineVirtualCamera>();
        if (m_cinemachineVirtualCamera)
        {
            m_cameraTarget = new GameObject(GetCameraTargetName());
            m_cinemachineVirtualCamera.LookAt = m_cameraTarget.transform;
            m_cinemachineVirtualCamera.Follow = m_cameraTarget.transform;
            m_transposer = m_cinemachineVirtualCamera.GetCinemachineComponent<CinemachineTransposer>();
        }
    }

    private float CalculateCameraTargetY()
    {
        m_targetPosY.Enqueue(GetCameraTarget().y);

        if (m_targetPosY.Count > QUEUE_SIZE)
            m_targetPosY.Dequeue();

        // With heights 0, 0 and 3 queued, the target y is 1. After a step up, the camera rises
        // gradually as older samples drop out of the window.
        return m_targetPosY.Sum() / m_targetPosY.Count;
    }

    private void UpdateCameraTarget()
    {
        if (m_player && m_cameraTarget)
        {
            var cameraTargetPos = GetCameraTarget();
            cameraTargetPos.y = CalculateCameraTargetY();
            m_cameraTarget.transform.position = cameraTargetPos;
        }
    }

    public void ResetCameraTargetY()
    {
        m_targetPosY.Clear();
        // Seeding the queue with the player's current y makes the average jump straight to the new
        // height instead of drifting there over 120 samples. It uses the player's y, not
        // GetCameraTarget's y.
        m_targetPosY.Enqueue(m_player.transform.position.y);
    }
}
