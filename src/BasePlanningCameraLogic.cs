/*
 * Moves a free-floating Cinemachine target for the base-planning state. When the game enters that
 * state, the target jumps to the player's position and the virtual camera is set to look at and
 * follow it. After that, each frame's move input pans the target across the XZ plane at the
 * configured camera speed. Panning only happens while a loaded zone has a ZoneGridComponent, which
 * the zone load and unload events set and clear. The serialized m_limiter rectangle bounds the
 * target, and the selection gizmo draws that same area in the editor.
 */
using Cinemachine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Input;
using UnityEngine;

public class BasePlanningCameraLogic : MonoBehaviour
{
    /// <summary>
    /// The rectangle is in world units, and its y axis maps to world z.
    /// </summary>
    [SerializeField] RectInt m_limiter;

    public Transform Target => m_target.transform;

    GameObject m_target;
    CinemachineVirtualCamera m_virtualCamera;
    float m_speed;

    ZoneGridComponent m_gridComponent;

    private void Awake()
    {
        m_virtualCamera = GetComponent<CinemachineVirtualCamera>();

        // The target is created at runtime with no parent, so OnDestroy has to destroy it
        // explicitly.
        m_target = new GameObject("BasePlanningTarget");

        m_speed = SingletonScriptableObject<GameConfiguration>.Instance.CameraSpeed;
    }

    private void OnEnable()
    {
        EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
        EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_UNLOAD, OnZoneUnLoaded);
    }

    private void OnDisable()
    {
        EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
        EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_UNLOAD, OnZoneUnLoaded);
    }

    private void Update()
    {
        Move();
    }

    private void OnGameStateChange(GameStateChangeData data)
    {
        if (data.AfterState == GameState.BasePlanning)
        {
            m_target.transform.position = Singleton<GameData>.Instance.Player.transform.position;

            m_virtualCamera.LookAt = m_target.transform;
            m_virtualCamera.Follow = m_target.transform;
        }
    }
    private void OnDestroy()
    {
        if (m_target)
        {
            Destroy(m_target);
        }
    }

    private void Move()
    {
        Vector2 moveInput = InputManager.General.Move.ReadValue<Vector2>();
        Vector3 direction = new Vector3(moveInput.x, 0f, moveInput.y);

        // Until a zone with a grid component has loaded, input is ignored and the target stays
        // where it is.
        if (m_gridComponent != null && m_target != null)
        {
            var nextPosition = m_target.transform.position + (direction * Time.deltaTime * m_speed);

            // Casting to int truncates toward zero. With m_limiter at x 0 and width 10, a step to
            // x 10.3 becomes 10, which RectInt.Contains rejects because its max is exclusive.
            // Clamp then pulls x back to 10, using the float values.
            var v2position = new Vector2Int((int)nextPosition.x, (int)nextPosition.z);
            if (!m_limiter.Contains(v2position))
            {
                nextPosition = Clamp(nextPosition, m_limiter);
            }

            m_target.transform.position = nextPosition;
        }
    }

    private Vector3 Clamp(Vector3 position, RectInt bounds)
    {
        var x = position.x;
        var z = position.z;

        var min = bounds.min;
        var max = bounds.max;
        x = Mathf.Clamp(x, min.x, max.x);
        z = Mathf.Clamp(z, min.y, max.y);
        return new Vector3(x, position.y, z);
    }

    private void OnZoneLoaded(Zone zone)
    {
        zone.TryGetComponent(out m_gridComponent);
    }

    private void OnZoneUnLoaded(Zone zone)
    {
        m_gridComponent = null;
    }

    private void OnDrawGizmosSelected()
    {
        // Integer division: an odd width such as 11 gives a half size of 5, so the drawn box is 10
        // wide and its centre sits half a unit short. The box gets a height of 5 so that it stays
        // visible.
        var halfSize = m_limiter.size / 2;

        var offset = new Vector3(halfSize.x, 0, halfSize.y) + new Vector3(m_limiter.x, 0, m_limiter.y);
        var size3d = new Vector3(halfSize.x, 0, halfSize.y) * 2 + Vector3.up * 5;

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(offset, size3d);
        Gizmos.color = Color.white;
    }
}
