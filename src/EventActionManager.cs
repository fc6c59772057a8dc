/*
 * Singleton that indexes every EventActionConfig in the object database by its trigger id during
 * Init, then listens on the event bus for zone loads and cinematic start and finish. Each callback
 * walks the configs for the matching trigger, filters by zone or cinematic id, and runs those
 * whose CanExecute passes. Deinit removes the listeners in reverse order and clears the index, so
 * nothing fires before Init or after Deinit.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using System.Threading.Tasks;
using System;
using Oblelin.Engine.Database;
using Oblelin.Game.UI;
using Oblelin.Game.Cinematic;

[InitializableSingleton]
public class EventActionManager : Singleton<EventActionManager>, IInitializable
{
    #region Fields

    /// <summary>
    /// Trigger id to its configs, in database enumeration order; each config sits only under its
    /// own trigger.
    /// </summary>
    private Dictionary<EventActionID, List<EventActionConfig>> m_eventActionMap = new Dictionary<EventActionID, List<EventActionConfig>>();

    #endregion

    #region IInitializable Implementation

    public IEnumerable<Type> Dependencies => null; 

    public Task Init()
    {
        // The first config for a trigger creates its list and later ones are appended, e.g. three
        // BaseLoaded configs end up in one list of three.
        foreach (EventActionConfig eventActionConfig in SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsList<EventActionConfig>())
        {
            if (!m_eventActionMap.ContainsKey(eventActionConfig.EventActionID))
            {
                List<EventActionConfig> eventActionConfigList = new List<EventActionConfig>();
                eventActionConfigList.Add(eventActionConfig);
                m_eventActionMap.Add(eventActionConfig.EventActionID, eventActionConfigList);
            }
            else
            {
                m_eventActionMap[eventActionConfig.EventActionID].Add(eventActionConfig);
            }
        }

        DebugListAllEntries();

        // Listeners are registered only after the map is built, so a callback never sees a
        // partially filled index.
        EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        EventBus.AddListener<CinematicID>(CinematicEvents.PLAY_CINEMATIC, OnCinematicStarted);
        EventBus.AddListener<CinematicID>(CinematicEvents.CINEMATIC_FINISHED, OnCinematicFinished);

        return Task.CompletedTask;
    }

    public Task Deinit()
    {
        EventBus.RemoveListener<CinematicID>(CinematicEvents.CINEMATIC_FINISHED, OnCinematicFinished);
        EventBus.RemoveListener<CinematicID>(CinematicEvents.PLAY_CINEMATIC, OnCinematicStarted);
        EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);

        m_eventActionMap.Clear();

        return Task.CompletedTask;
    }

    #endregion

    #region Private Methods

    private void DebugListAllEntries()
    {
        foreach (KeyValuePair<EventActionID, List<EventActionConfig>> pair in m_eventActionMap)
        {
            foreach (EventActionConfig eventActionConfig in pair.Value)
            {
            }
        }
    }

    private void OnZoneLoaded(Zone zone)
    {
        // When the basecamp loads and BaseLoaded configs exist, only those run and the method
        // returns, so ZoneLoaded configs bound to the basecamp are skipped; with no BaseLoaded
        // configs it falls through to the ZoneLoaded pass.
        if(zone.Id == SingletonScriptableObject<GameConfiguration>.Instance.BasecampZone && m_eventActionMap.ContainsKey(EventActionID.BaseLoaded))
        {
            foreach (var eventAction in m_eventActionMap[EventActionID.BaseLoaded])
            {
                if (eventAction.CanExecute())
                {
                    eventAction.ExecuteActions();
                }
            }
            return;
        }

        if (m_eventActionMap.ContainsKey(EventActionID.ZoneLoaded))
        {
            foreach (EventActionConfig eventActionConfig in m_eventActionMap[EventActionID.ZoneLoaded])
            {
                // The zone is compared before CanExecute, so unlock requirements are only
                // evaluated for configs bound to this zone.
                if (zone == eventActionConfig.Zone && eventActionConfig.CanExecute())
                {
                    eventActionConfig.ExecuteActions();
                }
            }
        }
    }

    private void OnCinematicStarted(CinematicID cinematicID)
    {
        OnCinematic(EventActionID.CinematicStarted, cinematicID);
    }

    private void OnCinematicFinished(CinematicID cinematicID)
    {
        OnCinematic(EventActionID.CinematicFinished, cinematicID);
    }

    /// <summary>
    /// Shared by both cinematic callbacks: the trigger id selects the list and the cinematic id
    /// filters within it, so a config fires only for its own cinematic and phase.
    /// </summary>
    private void OnCinematic(EventActionID eventActionID, CinematicID cinematicID)
    {
        if (m_eventActionMap.ContainsKey(eventActionID))
        {
            foreach (EventActionConfig eventActionConfig in m_eventActionMap[eventActionID])
            {
                if (cinematicID == eventActionConfig.CinematicID && eventActionConfig.CanExecute())
                {
                    eventActionConfig.ExecuteActions();
                }
            }
        }
    }

    #endregion
}
