/*
 * Chooses the active camera by playing named Animator states. After the first zone load, Update
 * replays the fishing, dynamic or center state every frame. The choice depends on the fishing
 * flag, which the fishing events toggle, and on the serialized m_useDynamicCamera setting.
 * Entering base planning plays the base-planning state, and Update stops overriding it for as long
 * as the game stays in that state.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Fishing;
using UnityEngine;

public class CinemachineStateLogic : MonoBehaviour
{
    const string CENTER_CAMERA = "CenterCamera";
    const string DYNAMIC_CAMERA = "DynamicCamera";
    const string FISHING_CAMERA = "FishingCamera";
    const string BASEPLANNING_CAMERA = "BasePlanningCamera";

    private Animator m_animator;

    [SerializeField] private bool m_useDynamicCamera;

    private bool m_isFishing;
    /// <summary>
    /// This flag is set on a zone load and nothing here clears it, so per-frame switching stays on
    /// after that.
    /// </summary>
    private bool m_isZoneLoaded;

    private void Start()
    {
        m_animator = GetComponent<Animator>();
    }

    void Update()
    {
        if (m_isZoneLoaded)
        {
            // Without this early return, the per-frame Play calls would replace the base-planning
            // state set in OnGameStateChanged.
            if (MonoSingleton<GameStateManager>.Instance.CurrentGameState == GameState.BasePlanning)
            {
                return;
            }

            // Fishing takes priority over the dynamic and center choice.
            if (m_isFishing == true)
            {
                m_animator.Play(FISHING_CAMERA);
            }
            else
            {
                if (m_useDynamicCamera)
                {
                    m_animator.Play(DYNAMIC_CAMERA);
                }
                else
                {
                    m_animator.Play(CENTER_CAMERA);
                }
            }
        }
    }

    void OnFishingStarted()
    {
        m_isFishing = true;
    }

    void OnFishingEnded()
    {
        m_isFishing = false;
    }

    private void OnEnable()
    {
        EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
        EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);

        EventBus.AddListener(FishingEvents.FISHING_STARTED, OnFishingStarted);
        EventBus.AddListener(FishingEvents.FISHING_ENDED, OnFishingEnded);
    }

    private void OnDisable()
    {
        EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
        EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);

        EventBus.RemoveListener(FishingEvents.FISHING_STARTED, OnFishingStarted);
        EventBus.RemoveListener(FishingEvents.FISHING_ENDED, OnFishingEnded);
    }

    private void OnZoneLoaded(Zone zone)
    {
        m_isZoneLoaded = true;
    }

    private void OnGameStateChanged(GameStateChangeData nextGameState)
    {
        if (nextGameState.AfterState == GameState.BasePlanning)
        {
            m_animator.Play(BASEPLANNING_CAMERA);
        }
    }
}
