/*
 * Scene action that posts a Wwise event on a chosen emitter object. When the stop option is set,
 * it listens for mission over while enabled and then posts a separate stop event on the same
 * emitter.
 */
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Game.Combat.Missions;

public class SoundActionLogic : ActionLogic
{
    [SerializeField]
    private AK.Wwise.Event m_soundEvent = null;

    [SerializeField]
    private GameObject m_soundEmitter = null;

    [SerializeField]
    private bool m_disableOnMissionOver = false;

    [SerializeField]
    private AK.Wwise.Event m_stopEvent = null;

    public override void ExecuteAction()
    {
        m_soundEvent.Post(m_soundEmitter);
    }

    private void OnEnable()
    {
        if (m_disableOnMissionOver)
        {
            EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        }
    }

    private void OnDisable()
    {
        // The listener is removed here to match OnEnable, so a disabled component no longer reacts
        // when a mission ends.
        if (m_disableOnMissionOver)
        {
            EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        }
    }

    private void OnMissionOver(MissionData data)
    {
        m_stopEvent.Post(m_soundEmitter);
    }
}
