/*
 * Keeps the current story event and uses it to pick NPC dialog lists and loading-screen art. Init
 * builds both lookup maps from config data, then subscribes to mission-over and set-story-event
 * messages. Those messages update the current event: a completed mission does so only when its
 * config names a non-Default event. Deinit clears the maps, resets the event to Default and
 * unsubscribes. Only the current event is saved and loaded.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Story;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using UnityEngine;

[InitializableSingleton]
public class StoryManager : Singleton<StoryManager>, IInitializable
{
    /// <summary>
    /// Keyed first by NPC, then by story event. Each NPC/event pair holds at most one dialog list.
    /// </summary>
    private Dictionary<StoryNPC, Dictionary<StoryEvent, StoryDialogListConfig>> m_storyDialogMap = new Dictionary<StoryNPC, Dictionary<StoryEvent, StoryDialogListConfig>>();

    private Dictionary<StoryEvent, StoryLoadingScreen> m_storyLoadingScreenMap = new Dictionary<StoryEvent, StoryLoadingScreen>();

    private StoryEvent m_currentStoryEvent;

    public StoryEvent CurrentStoryEvent => m_currentStoryEvent;

    /// <summary>
    /// No dependencies are declared for initialization ordering.
    /// </summary>
    public IEnumerable<Type> Dependencies => null;

    /// <summary>
    /// The maps are filled before the listeners are added.
    /// </summary>
    public Task Init()
    {
        InitializeStoryDialogs();
        InitializeStoryLoadingScreens();

        EventBus.AddListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        EventBus.AddListener<StoryEvent>(StoryEvents.SET_STORY_EVENT, OnStoryEvent);

        return Task.CompletedTask;
    }

    private void InitializeStoryDialogs()
    {
        ICollection<StoryDialogListConfig> storyDialogConfigs = ObjectDatabase.Instance.GetObjectsList<StoryDialogListConfig>();

        foreach (StoryDialogListConfig storyDialogList in storyDialogConfigs)
        {
            StoryNPC npc = storyDialogList.StoryNPC;
            StoryEvent storyEvent = storyDialogList.StoryEvent;
            // This one-entry map is only stored when the NPC is new. Otherwise the entry is added
            // to the NPC's existing map.
            Dictionary<StoryEvent, StoryDialogListConfig> storyEventDialog = new Dictionary<StoryEvent, StoryDialogListConfig>();

            storyEventDialog.Add(storyEvent, storyDialogList);

            if (!m_storyDialogMap.ContainsKey(npc))
            {
                m_storyDialogMap.Add(npc, storyEventDialog);
            }
            else if (!m_storyDialogMap[npc].ContainsKey(storyEvent))
            {
                m_storyDialogMap[npc].Add(storyEvent, storyDialogList);
            }
            else
            {
                // On a duplicate NPC/event pair the first config read is kept and later ones are
                // only logged.
                Debug.LogError($"Narrative Setup issue! StoryEvent: {storyEvent} already added for StoryNPC: {npc}");
            }
        }
    }

    private void InitializeStoryLoadingScreens()
    {
        foreach (var storyLoadingScreen in StoryLoadingScreenConfig.Instance.StoryLoadingScreens)
        {
            var storyEvent = storyLoadingScreen.StoryEvent;
            if (!m_storyLoadingScreenMap.ContainsKey(storyEvent))
            {
                m_storyLoadingScreenMap.Add(storyEvent, storyLoadingScreen);
            }
            else
            {
                // As with dialogs, the first loading screen per event is kept.
                Debug.LogError($"StoryLoadingScreen already added for: {storyEvent}");
            }
        }
    }

    public Task Deinit()
    {
        // The reset to Default means lookups after a later Init start from default content until
        // an event is set or loaded.
        m_currentStoryEvent = StoryEvent.Default;
        m_storyDialogMap.Clear();
        m_storyLoadingScreenMap.Clear();

        EventBus.RemoveListener<MissionData>(MissionEvent.MISSION_OVER, OnMissionOver);
        EventBus.RemoveListener<StoryEvent>(StoryEvents.SET_STORY_EVENT, OnStoryEvent);

        return Task.CompletedTask;
    }

    /// <summary>
    /// Only the current event is saved. The maps are rebuilt from config on Init.
    /// </summary>
    public StoryManagerSave SaveData()
    {
        return new StoryManagerSave()
        {
            CurrentStoryEvent = m_currentStoryEvent,
        };
    }

    public void LoadData(StoryManagerSave data)
    {
        m_currentStoryEvent = data.CurrentStoryEvent;
    }

    private void OnMissionOver(MissionData mission)
    {
        StoryEvent storyEventCompleted = mission.Config.StoryEvent;

        // Failed missions and missions whose config names the Default event leave the current
        // event unchanged.
        if (mission.MissionStatus == MissionStatus.Complete && storyEventCompleted != StoryEvent.Default)
        {
            OnStoryEvent(storyEventCompleted);
        }
    }

    private void OnStoryEvent(StoryEvent storyEvent)
    {
        m_currentStoryEvent = storyEvent;
    }

    public bool HasStoryDialogsForNPC(StoryNPC storyNPC)
    {
        return m_storyDialogMap.ContainsKey(storyNPC);
    }

    public StoryDialogListConfig GetStoryDialogs(StoryNPC storyNPC)
    {
        // The lookup prefers the NPC's entry for the current event, then its Default entry, else
        // it returns null.
        if (m_storyDialogMap.ContainsKey(storyNPC))
        {
            if (m_storyDialogMap[storyNPC].ContainsKey(m_currentStoryEvent))
            {
                return m_storyDialogMap[storyNPC][m_currentStoryEvent];
            }
            else if (m_storyDialogMap[storyNPC].ContainsKey(StoryEvent.Default))
            {
                return m_storyDialogMap[storyNPC][StoryEvent.Default];
            }
            else
            {
                // Control falls through to the second log below, so a missing Default entry logs
                // two errors and returns null.
                Debug.LogError($"No Default StoryDialog Entry for NPC: {storyNPC.ToString()}");
            }
        }

        Debug.LogError($"No StoryDialogEntry found for NPC: {storyNPC.ToString()}");
        return null;
    }

    public Sprite GetStoryLoadingScreenKeyArt()
    {
        if (m_storyLoadingScreenMap.TryGetValue(m_currentStoryEvent, out var storyLoadingScreen))
        {
            return storyLoadingScreen.LoadingScreenKeyArt;
        }
        else
        {
            // Any event without its own loading screen uses the Default one. This indexer needs a
            // Default entry to exist in the map.
            return m_storyLoadingScreenMap[StoryEvent.Default].LoadingScreenKeyArt;
        }
    }
}
