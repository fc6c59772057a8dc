/*
 * Tracks one quest objective at runtime: its status, a progress count, and the world markers that
 * point the player at its targets. SetStatus is the hub, and each transition raises bus events
 * and, unless told otherwise, adds or removes zone, addon and reveal listeners, starts or cancels
 * a dialog graph, and builds markers. Markers live in two maps, primary and alternative, and
 * GetNearestQuestMarker picks a map from the config's marker requirements. CompleteQuestObjective
 * moves an active objective to Completed, clears its markers and notifies the owning QuestData.
 * SaveData and LoadData round-trip status and count, re-registering listeners for active
 * objectives.
 */
using System.Collections.Generic;
using System.Threading;
using AK.Wwise;
using Assets.Game.General.Scripts.Quest;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Dialog;
using Oblelin.Game.Quest;
using Oblelin.Game.ResourceNodes;
using Engine.GeneralECS.Runtime.Common;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

/// <summary>
/// Subclasses supply the concrete progress logic: they report a target count through
/// MaxCompletionCount, advance it with IncreaseCompletionCount or SetCompletionCount, and may
/// override RetroactiveCompletionCheck and OnQuestObjectiveCompleted.
/// </summary>
public abstract class QuestObjectiveData
{
    /// <summary>
    /// Primary markers, keyed by the target's unique id for default markers or by a freshly created
    /// id for resource and building console markers.
    /// </summary>
    protected Dictionary<UniqueId, QuestMarkerData> m_questMarkers = new Dictionary<UniqueId, QuestMarkerData>();
    /// <summary>
    /// Markers used instead of the primary ones while the config's marker requirements are not all
    /// met.
    /// </summary>
    protected Dictionary<UniqueId, QuestMarkerData> m_questMarkersAlternative = new Dictionary<UniqueId, QuestMarkerData>();
    protected QuestObjectiveConfig m_questObjectiveConfig;
    private QuestObjectiveStatus m_questObjectiveStatus;
    /// <summary>
    /// The setters do not clamp this to MaxCompletionCount; only completion forces it to that
    /// value.
    /// </summary>
    private int m_completionCount;
    /// <summary>
    /// Owning quest. Its category is read on activation, completion, zone loads and count updates,
    /// so SetQuestDataReference must be called before any of these.
    /// </summary>
    private QuestData m_questDataReference;
    /// <summary>
    /// Replaced each time the dialog graph starts; cancelling it stops the graph started most
    /// recently.
    /// </summary>
    private CancellationTokenSource m_dialogCanceller;

    /// <summary>
    /// Leaves the config null, so a subclass using this constructor must assign
    /// m_questObjectiveConfig before any member reads it.
    /// </summary>
    protected QuestObjectiveData()
    {
    }

    protected QuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = questObjectiveConfig;
    }
    
    public abstract void DestroyQuestObjectiveData();
    public virtual QuestObjectiveConfig QuestObjectiveConfig => m_questObjectiveConfig;

    public int QuestProgressLevelRequired => m_questObjectiveConfig.QuestProgressLevelRequired;
    /// <summary>
    /// The counter shows only if the config enables it and the subclass reports a positive maximum;
    /// the base maximum of 0 hides it.
    /// </summary>
    public bool ShowQuestCompletionCounter => m_questObjectiveConfig.ShowQuestCompletionCounter && MaxCompletionCount() > 0;
    public QuestObjectiveStatus QuestObjectiveStatus => m_questObjectiveStatus;
    public bool IsInactive() => m_questObjectiveStatus == QuestObjectiveStatus.Inactive;
    public bool IsActive() => m_questObjectiveStatus == QuestObjectiveStatus.Active;
    public bool IsCompleted() => m_questObjectiveStatus == QuestObjectiveStatus.Completed;
    public bool IsHidden() => m_questObjectiveStatus == QuestObjectiveStatus.Hidden;
    public int CompletionCount => m_completionCount;
    public QuestData QuestDataReference => m_questDataReference;

    /// <summary>
    /// The config decides which concrete subclass is built.
    /// </summary>
    public static QuestObjectiveData CreateQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        return questObjectiveConfig.CreateQuestObjectiveData();
    }

    /// <summary>
    /// A limit of -1 disables truncation, so the full name is returned.
    /// </summary>
    public string GetDebugQuestObjectiveString()
    {
        return GetQuestObjectiveName(-1);
    }
    
    /// <summary>
    /// Truncates to characterLimit characters and appends "...". Example: a 14-character name with
    /// limit 10 returns its first 10 characters plus "...", 13 in all. Because the length test is
    /// strict, a name exactly at the limit still gets "..." appended. A negative limit other than
    /// -1 makes Substring throw.
    /// </summary>
    public string GetQuestObjectiveName(int characterLimit)
    {
        var questObjectiveName = m_questObjectiveConfig.TextLockPack.ToString();
        if (questObjectiveName.Length < characterLimit || characterLimit == -1)
        {
            return questObjectiveName;
        }
        questObjectiveName = questObjectiveName.Substring(0, characterLimit);
        questObjectiveName += "...";
        return questObjectiveName;
    }
    
    private void ExecuteRevealedActions()
    {
        // The label passed with the action batch is built from the config asset's name.
        ActionSystem.ExecuteActionConfigs($"{m_questObjectiveConfig.name} Revealed", m_questObjectiveConfig.RevealedActions);
    }

    private void CompletedActions()
    {
        ActionSystem.ExecuteActionConfigs($"{m_questObjectiveConfig.name} Completed", m_questObjectiveConfig.CompletedActions);
    }

    /// <summary>
    /// Order matters: the reveal event and actions fire first, completion then fills the count to
    /// its maximum, the status broadcast goes out, and only after that are listeners and side
    /// effects applied. With registerEventsAndActions false, only status, count and events change,
    /// while listeners, graph and markers stay untouched. With createMarker false, activation skips
    /// building markers.
    /// </summary>
    public void SetStatus(QuestObjectiveStatus questObjectiveStatus, bool createMarker = true,
        bool registerEventsAndActions = true)
    {
        // Hidden to Active is the reveal transition; the status is assigned first so that REVEALED
        // listeners already see Active.
        if (m_questObjectiveStatus == QuestObjectiveStatus.Hidden && questObjectiveStatus == QuestObjectiveStatus.Active)
        {
            m_questObjectiveStatus = questObjectiveStatus;
            EventBus.Dispatch(QuestEvents.QUESTOBJECTIVE_REVEALED, this);
            ExecuteRevealedActions();
        }
        m_questObjectiveStatus = questObjectiveStatus;
        if (m_questObjectiveStatus == QuestObjectiveStatus.Completed)
            m_completionCount = MaxCompletionCount();
        EventBus.Broadcast(QuestEvents.QUESTOBJECTIVE_STATUS_CHANGED, this, this);
        if (!registerEventsAndActions)
            return;
        switch (m_questObjectiveStatus)
        {
            case QuestObjectiveStatus.Inactive:
                EventBus.RemoveListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
                EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
                break;
            case QuestObjectiveStatus.Active:
                EventBus.AddListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
                EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
                // The addon listener is needed only when a marker targets a building console, so
                // that consoles built after activation can still get markers.
                if (QuestObjectiveConfig.GetQuestMarkerTargetType() == QuestMarkerTargetType.BuildingConsole
                    || QuestObjectiveConfig.GetQuestMarkerAlternativeTargetType() == QuestMarkerAlternativeTargetType.BuildingConsole)
                {
                    EventBus.AddListener<BuildingAddOnController>(BuildingEvents.ADDON_INSTANTIATED,
                        OnAddonInstantiated);
                }
                StartActionGraph();
                if (createMarker)
                {
                    CreateQuestMarkers();
                }
                // Runs last, once listeners, graph and markers are in place, so whatever the
                // subclass does here, including completing the objective, acts on a fully active
                // objective.
                RetroactiveCompletionCheck();
                break;
            case QuestObjectiveStatus.Completed:
                CompletedActions();
                EventBus.RemoveListener<(Zone, ZoneLoadingParameters)>(ZoneEvents.ON_BEFORE_ZONE_LOAD, OnBeforeZoneLoad);
                EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
                // Hidden objectives listen for other completions; this objective stops listening
                // once it is itself completed.
                EventBus.RemoveListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED, QuestObjectiveCompletedEvent);
                if (QuestObjectiveConfig.GetQuestMarkerTargetType() == QuestMarkerTargetType.BuildingConsole
                    || QuestObjectiveConfig.GetQuestMarkerAlternativeTargetType() == QuestMarkerAlternativeTargetType.BuildingConsole)
                {
                    EventBus.RemoveListener<BuildingAddOnController>(BuildingEvents.ADDON_INSTANTIATED,
                        OnAddonInstantiated);
                }
                CancelGraph();
                break;
            case QuestObjectiveStatus.Hidden:
                // Lets QuestObjectiveCompletedEvent reveal this objective when the objective named
                // by RevealedByQuestObjective completes.
                EventBus.AddListener<QuestObjectiveData>(QuestEvents.QUESTOBJECTIVE_COMPLETED, QuestObjectiveCompletedEvent);
                break;
            // Any other status returns after the broadcast without touching listeners.
            default:
                return;
        }
    }

    /// <summary>
    /// Uses the first ZoneDefaultGameStateComponent on the zone; a zone without one counts as
    /// non-combat. Entering a combat zone cancels the playing dialog graph, and nothing here
    /// restarts it.
    /// </summary>
    private void OnBeforeZoneLoad((Zone zone, ZoneLoadingParameters parameters) tuple)
    {
        var isCombatZone = false;
        for (var i = 0; i < tuple.zone.Components.Count; i++)
        {
            if (tuple.zone.Components[i] is ZoneDefaultGameStateComponent)
            {
                isCombatZone = ((ZoneDefaultGameStateComponent)tuple.zone.Components[i]).DefaultGameState == GameState.Combat;
                break;
            }
        }
        if (isCombatZone)
        {
            CancelGraph();
        }
    }
    
    private void OnZoneLoaded(Zone zone)
    {
        // Markers are torn down and rebuilt for the newly loaded zone. Tutorials never get
        // markers, and only active objectives are rebuilt.
        if (m_questDataReference.QuestCategory != QuestCategory.Tutorial &&  m_questObjectiveStatus == QuestObjectiveStatus.Active)
        {
            if(m_questMarkers.Count > 0 || m_questMarkersAlternative.Count > 0)
                DestroyQuestMarkers();
            CreateQuestMarkers();
        }
    }

    public void Cancel()
    {
        CancelGraph();
    }

    private void CancelGraph()
    {
        // No-op if no graph was ever started.
        m_dialogCanceller?.Cancel();
    }

    private void StartActionGraph()
    {
        var actionGraph = QuestObjectiveConfig.CommunicatorGraph;
        if (actionGraph != null)
        {
            m_dialogCanceller = new CancellationTokenSource();
            // Side quests play at High priority, every other category at Medium.
            Singleton<DialogExecuteManager>.Instance.Play(actionGraph, m_questDataReference.QuestCategory == QuestCategory.SideQuest ? DialogPriority.High : DialogPriority.Medium,
                0, m_dialogCanceller.Token);
        }
    }

    /// <summary>
    /// Builds markers only while the matching map is still empty, so a console built after
    /// activation gets marked once. The create call scans all consoles of that type, not just this
    /// addon. Alternative markers use no offset.
    /// </summary>
    private void OnAddonInstantiated(BuildingAddOnController buildingAddOnController)
    {
        if (buildingAddOnController.Config.BuildingConsoleType == BuildingConsoleType.None)
            return;
        if(m_questMarkers.Count == 0 && buildingAddOnController.Config.BuildingConsoleType == QuestObjectiveConfig.GetBuildingConsoleType())
            CreateBuildingConsoleQuestMarkers(QuestObjectiveConfig.GetBuildingConsoleType(), QuestObjectiveConfig.GetTargetOffset(), QuestObjectiveConfig.GetQuestMarkerPriority(), false);
        if(m_questMarkersAlternative.Count == 0 && buildingAddOnController.Config.BuildingConsoleType == QuestObjectiveConfig.GetBuildingConsoleAlternativeType())
            CreateBuildingConsoleQuestMarkers(QuestObjectiveConfig.GetBuildingConsoleAlternativeType(), Vector3.zero, QuestObjectiveConfig.GetQuestMarkerAlternativePriority(), true);
    }

    private void CreateQuestMarkers()
    {
        // Tutorial objectives never get world markers.
        if (m_questDataReference.QuestCategory == QuestCategory.Tutorial)
        {
            return;
        }
        if (QuestObjectiveConfig.GetQuestMarkerTargetType() == QuestMarkerTargetType.Default)
        {
            var questMarkerTargets = QuestObjectiveConfig.GetQuestMarkerTargets();
            CreateDefaultQuestMarkers(questMarkerTargets, QuestObjectiveConfig.GetQuestMarkerPriority(), false);
        }
        else if (QuestObjectiveConfig.GetQuestMarkerTargetType() == QuestMarkerTargetType.Resource)
        {
            CreateResourceQuestMarkers(QuestObjectiveConfig.GetQuestMarkerPriority());
        }
        else if (QuestObjectiveConfig.GetQuestMarkerTargetType() == QuestMarkerTargetType.BuildingConsole)
        {
            CreateBuildingConsoleQuestMarkers(QuestObjectiveConfig.GetBuildingConsoleType(), QuestObjectiveConfig.GetTargetOffset(),
                QuestObjectiveConfig.GetQuestMarkerPriority(), false);
        }
        // Alternative markers are built only when the config has marker requirements;
        // GetNearestQuestMarker falls back to them while those requirements are unmet.
        if (QuestObjectiveConfig.QuestMarkerRequirements.HasRequirements)
        {
            if (QuestObjectiveConfig.GetQuestMarkerAlternativeTargetType() == QuestMarkerAlternativeTargetType.Default)
            {
                var questMarkerTargets = QuestObjectiveConfig.GetQuestMarkerAlternativeTargets();
                CreateDefaultQuestMarkers(questMarkerTargets, QuestObjectiveConfig.GetQuestMarkerAlternativePriority(), true);
            }
            else if (QuestObjectiveConfig.GetQuestMarkerAlternativeTargetType() == QuestMarkerAlternativeTargetType.BuildingConsole)
            {
                CreateBuildingConsoleQuestMarkers(QuestObjectiveConfig.GetBuildingConsoleAlternativeType(), Vector3.zero, 
                    QuestObjectiveConfig.GetQuestMarkerAlternativePriority(), true);
            }
        }
    }

    /// <summary>
    /// Creates one new GameObject with a DefaultQuestMarkerLogic per target; the component receives
    /// the whole list and its own index. Dictionary.Add throws if two targets share an id or the id
    /// is already in the map, so markers must be cleared before being rebuilt, as OnZoneLoaded
    /// does.
    /// </summary>
    private void CreateDefaultQuestMarkers(List<QuestMarkerTarget> questMarkerTargets, QuestMarkerPriority questMarkerPriority, bool isAlternative)
    {
        for (var index = 0; index < questMarkerTargets.Count; index++)
        {
            var questMarkerTarget = questMarkerTargets[index];
            var uniqueId = questMarkerTarget.GetQuestMarkerTarget();
            var questMarkerObject =  new GameObject($"QUEST OBJECTIVE {m_questObjectiveConfig.name} MARKER {index}");
            var defaultQuestMarker = questMarkerObject.AddComponent<DefaultQuestMarkerLogic>();
            defaultQuestMarker.Setup(uniqueId, questMarkerTargets, index, QuestObjectiveConfig);
            if (!isAlternative)
            {
                m_questMarkers.Add(uniqueId, new QuestMarkerData(questMarkerObject, questMarkerPriority));
            }
            else
            {
                m_questMarkersAlternative.Add(uniqueId, new QuestMarkerData(questMarkerObject, questMarkerPriority));
            }
        }
    }
    
    /// <summary>
    /// Marks harvestable, unblocked resource nodes of the configured node type that lie within
    /// target range of the player.
    /// </summary>
    private void CreateResourceQuestMarkers(QuestMarkerPriority questMarkerPriority)
    {
        var entityManager = ECS.EntityManager;

        var query = entityManager.CreateEntityQuery(
            ComponentType.ReadOnly<ConfigComponent>(),
            ComponentType.ReadOnly<LocalToWorld>(),
            ComponentType.ReadOnly<HarvestableComponent>(),
            ComponentType.Exclude<ResourceNodeBlockedComponent>());
        
        // The shared-component filter narrows the query to nodes whose ConfigComponent equals the
        // objective's resource node config.
        query.SetSharedComponentFilter(new ConfigComponent
        {
            Value = QuestObjectiveConfig.GetResourceNodeConfig()
        });

        // The TempJob array is disposed when the using block ends.
        using (var entities = query.ToEntityArray(Allocator.TempJob))
        {
            for (var index = 0; index < entities.Length; index++)
            {
                var resourceNodeEntity = entities[index];
                var position = ECS.Get<LocalToWorld>(resourceNodeEntity).Position;
                if (Vector3.Distance(Singleton<GameData>.Instance.Player.transform.position, position) < QuestObjectiveConfig.GetTargetRange())
                {
                    var questMarkerObject = Object.Instantiate(SingletonScriptableObject<QuestSystemConfiguration>.Instance.QuestMarkerPrefab);
                    if (questMarkerObject != null)
                    {
                        var pos = (Vector3)position;
                        // The marker is placed 0.01 units above the node position.
                        pos.y += 0.01f;
                        questMarkerObject.transform.position = pos;
                        // Ties the marker object to the node entity through
                        // DestroyOnHarvestComponent. DestroyQuestMarkers tolerates markers that
                        // have already been destroyed.
                        ECS.AddObject(resourceNodeEntity, new DestroyOnHarvestComponent
                        {
                            Value = questMarkerObject
                        });
                        m_questMarkers.Add(UniqueId.CreateNew(), new QuestMarkerData(questMarkerObject, questMarkerPriority));
                    }
                }
                // The cap counts every entry already in the primary map and is checked after each
                // node, whether or not that node got a marker. Example: with 3 targets the loop
                // returns as soon as the third marker exists, leaving further nodes unmarked.
                if (m_questMarkers.Count >= QuestObjectiveConfig.GetNumberOfTargets())
                    return;
            }
        }
    }
    
    /// <summary>
    /// Marks every building addon whose config has the given console type.
    /// </summary>
    private void CreateBuildingConsoleQuestMarkers(BuildingConsoleType buildingConsoleType, Vector3 targetOffset, QuestMarkerPriority questMarkerPriority, bool isAlternative)
    {
        using (var entities = ECS.EntityManager.CreateEntityQuery(
                   ComponentType.ReadOnly<BuildingAddOnSlotComponent>(), 
                   ComponentType.ReadOnly<UnityInstanceComponent>()).ToEntityArray(Allocator.TempJob))
        {
            for (var index = 0; index < entities.Length; index++)
            {
                var buildingAddOn = entities[index];
                var buildingAddOnConfig = ECS.GetConfig<BuildingAddOnConfig>(buildingAddOn);
                if (buildingAddOnConfig.BuildingConsoleType == buildingConsoleType)
                {
                    var buildingAddOnInstance = ECS.EntityManager.GetComponentData<UnityInstanceComponent>(buildingAddOn);
                    // The marker is parented to the addon's instance at its position plus
                    // targetOffset, so it follows the instance and is destroyed with it.
                    var questMarkerObject = Object.Instantiate(
                        SingletonScriptableObject<QuestSystemConfiguration>.Instance.QuestMarkerPrefab, 
                        buildingAddOnInstance.Instance.transform.position + targetOffset, 
                        Quaternion.identity, 
                        buildingAddOnInstance.Instance.transform);
                    if (questMarkerObject != null)
                    {
                        if(!isAlternative)
                            m_questMarkers.Add(UniqueId.CreateNew(), new QuestMarkerData(questMarkerObject, questMarkerPriority));
                        else
                            m_questMarkersAlternative.Add(UniqueId.CreateNew(), new QuestMarkerData(questMarkerObject, questMarkerPriority));
                    }
                }
            }
        }
    }

    public void DestroyQuestMarkers()
    {
        foreach (var keyValuePair in m_questMarkers)
        {
            // Unity's overloaded null check skips markers already destroyed elsewhere, for example
            // along with a removed parent instance.
            if (keyValuePair.Value.QuestMarkerObject != null)
            {
                Object.Destroy(keyValuePair.Value.QuestMarkerObject);
            }
        }
        foreach (var keyValuePair in m_questMarkersAlternative)
        {
            if (keyValuePair.Value.QuestMarkerObject != null)
            {
                Object.Destroy(keyValuePair.Value.QuestMarkerObject);
            }
        }
        // Both maps are emptied so that a later rebuild can reuse the same target ids.
        m_questMarkers.Clear();
        m_questMarkersAlternative.Clear();
    }

    /// <summary>
    /// Affects only the primary map; alternative markers are left alone.
    /// </summary>
    protected void DestroyQuestMarker(UniqueId questMarkerId)
    {
        if (m_questMarkers.ContainsKey(questMarkerId))
        {
            if (m_questMarkers[questMarkerId].QuestMarkerObject != null)
            {
                Object.Destroy(m_questMarkers[questMarkerId].QuestMarkerObject);
            }
            m_questMarkers.Remove(questMarkerId);
        }
    }

    /// <summary>
    /// Uses primary markers once all marker requirements are met. Otherwise it uses alternative
    /// markers if an alternative type is configured, and if not, returns a QuestMarkerData from its
    /// parameterless constructor. The object inside may be null when the chosen map is empty or all
    /// its markers are destroyed.
    /// </summary>
    public QuestMarkerData GetNearestQuestMarker()
    {
        GameObject nearestQuestMarker = null;
        var nearestQuestMarkerData = new QuestMarkerData();
        if (m_questObjectiveConfig.QuestMarkerRequirements.AreAllRequirementsMet())
        {
            nearestQuestMarker = GetNearestQuestMarker(m_questMarkers);
            nearestQuestMarkerData = new QuestMarkerData(nearestQuestMarker, m_questObjectiveConfig.GetQuestMarkerPriority());
        }
        else if(m_questObjectiveConfig.GetQuestMarkerAlternativeTargetType() != QuestMarkerAlternativeTargetType.None)
        {
            nearestQuestMarker = GetNearestQuestMarker(m_questMarkersAlternative);
            nearestQuestMarkerData = new QuestMarkerData(nearestQuestMarker, m_questObjectiveConfig.GetQuestMarkerAlternativePriority());
        }
        return nearestQuestMarkerData;
    }

    /// <summary>
    /// A linear scan by distance to the player: the first live marker seeds the result, and a later
    /// one replaces it only if strictly closer. Example: live markers at 5, 2 and 8 units return
    /// the 2-unit one; ties keep the earlier marker.
    /// </summary>
    private GameObject GetNearestQuestMarker(Dictionary<UniqueId, QuestMarkerData> questMarkers)
    {
        GameObject nearestQuestMarker = null;
        foreach (var keyValuePair in questMarkers)
        {
            if (keyValuePair.Value.QuestMarkerObject == null)
            {
                continue;
            }
            if (nearestQuestMarker == null)
            {
                nearestQuestMarker = keyValuePair.Value.QuestMarkerObject;
            }
            var distance = Vector3.Distance(Singleton<GameData>.Instance.Player.transform.position, nearestQuestMarker.transform.position);
            if (Vector3.Distance(Singleton<GameData>.Instance.Player.transform.position, keyValuePair.Value.QuestMarkerObject.transform.position) < distance)
            {
                nearestQuestMarker = keyValuePair.Value.QuestMarkerObject;
            }
        }
        return nearestQuestMarker;
    }

    /// <summary>
    /// Ignored unless Active, so repeated calls complete only once. SetStatus runs the completed
    /// actions, removes listeners and cancels the graph. Then the subclass hook runs, markers are
    /// cleared, and for non-tutorial quests QUESTOBJECTIVE_COMPLETED goes out, which may reveal
    /// hidden objectives, before the owning quest re-evaluates its status.
    /// </summary>
    public void CompleteQuestObjective()
    {
        if (m_questObjectiveStatus != QuestObjectiveStatus.Active)
            return;
        SetStatus(QuestObjectiveStatus.Completed);
        OnQuestObjectiveCompleted();
        DestroyQuestMarkers();
        if (m_questDataReference.QuestCategory != QuestCategory.Tutorial)
            EventBus.Dispatch(QuestEvents.QUESTOBJECTIVE_COMPLETED, this);
        m_questDataReference.UpdateQuestStatus();
        m_dialogCanceller?.Cancel();
    }

    protected virtual void OnQuestObjectiveCompleted()
    {
    }

    private void QuestObjectiveCompletedEvent(QuestObjectiveData questObjectiveData)
    {
        // Matches by config Id; because this objective is still Hidden, SetStatus takes the reveal
        // path.
        if (m_questObjectiveConfig.RevealedByQuestObjective.Id == questObjectiveData.QuestObjectiveConfig.Id && m_questObjectiveStatus == QuestObjectiveStatus.Hidden)
        {
            SetStatus(QuestObjectiveStatus.Active);
        }
    }
    
    public void SetQuestDataReference(QuestData questData)
    {
        m_questDataReference = questData;
    }

    /// <summary>
    /// Ignored unless Active, and tutorial quests skip the update event. The count is not capped at
    /// MaxCompletionCount.
    /// </summary>
    protected void IncreaseCompletionCount(int increase = 1)
    {
        if (m_questObjectiveStatus != QuestObjectiveStatus.Active)
            return;
        m_completionCount += increase;
        if (m_questDataReference.QuestCategory != QuestCategory.Tutorial)
            EventBus.Dispatch(QuestEvents.QUESTOBJECTIVE_COMPLETION_COUNT_UPDATED, this);
    }
    
    /// <summary>
    /// Same guards as IncreaseCompletionCount, but assigns the value instead of adding to it.
    /// </summary>
    protected void SetCompletionCount(int completionCount)
    {
        if (m_questObjectiveStatus != QuestObjectiveStatus.Active)
            return;
        
        m_completionCount = completionCount;
        
        if (m_questDataReference.QuestCategory != QuestCategory.Tutorial)
            EventBus.Dispatch(QuestEvents.QUESTOBJECTIVE_COMPLETION_COUNT_UPDATED, this);
    }

    protected virtual void RetroactiveCompletionCheck()
    {
    }

    /// <summary>
    /// The base value of 0 hides the completion counter and leaves the count at 0 on completion.
    /// </summary>
    public virtual int MaxCompletionCount()
    {
        return 0;
    }

    /// <summary>
    /// Only the config id, count and status are saved; LoadData re-registers listeners and restarts
    /// the graph for active objectives.
    /// </summary>
    public QuestObjectiveSave SaveData()
    {
        return new QuestObjectiveSave
        {
            ConfigId = m_questObjectiveConfig.Id,
            CompletionCount = m_completionCount,
            Status = m_questObjectiveStatus,
            
        };
    }

    /// <summary>
    /// The quest reference must be set before loading an active objective.
    /// </summary>
    public void LoadData(QuestObjectiveSave save)
    {
        m_completionCount = save.CompletionCount;
        // Active objectives go through SetStatus without markers, which re-registers listeners,
        // starts the dialog graph and runs the retroactive check. Other statuses are assigned
        // directly, with no events, actions or listeners.
        if (save.Status == QuestObjectiveStatus.Active)
        {
            SetStatus(save.Status, false);
        }
        else
        {
            m_questObjectiveStatus = save.Status;
        }
        // Re-applies the restored count and dispatches the update event, but only if the objective
        // is still Active; if activation completed it, this does nothing.
        SetCompletionCount(m_completionCount);
    }
}
