/*
 * Tracks one building quest objective whose type picks the event it waits for: construction of
 * buildings, companion assignment to a building, or employee housing assignment. The constructor
 * subscribes one handler, which completion or teardown later removes. Handlers test each event
 * against the config and call CompleteQuestObjective on a match. RetroactiveCompletionCheck reads
 * current world state instead, counting built objects or querying ECS entities through two static
 * queries that every instance shares.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using Unity.Collections;
using Unity.Entities;
using Unity.Transforms;

public class BuildingQuestObjectiveData : QuestObjectiveData
{ 
    private BuildingQuestObjectiveConfig m_buildingQuestObjectiveConfig;
    
    public BuildingQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        // The cast throws InvalidCastException for any other config type; on success the base
        // field and the typed field reference the same config object.
        m_questObjectiveConfig = m_buildingQuestObjectiveConfig = (BuildingQuestObjectiveConfig) questObjectiveConfig;

        // At most one listener is added per instance. BuildBuilding and HaveBuildingAmount share
        // the construction event and are told apart inside OnBuildingConstructed. Any other type
        // subscribes nothing.
        switch (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType)
        {
            case BuildingQuestObjectiveType.BuildBuilding:
                EventBus.AddListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                break;
            case BuildingQuestObjectiveType.HaveBuildingAmount:
                EventBus.AddListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                break;
            case BuildingQuestObjectiveType.AssignCompanionToBuilding:
                EventBus.AddListener<(BuildingConfig,Entity)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnCompanionAssignedToBuilding);
                break;
            case BuildingQuestObjectiveType.AssignCompanionToHousing:
                EventBus.AddListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnCompanionAssignedToHousing);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only an objective that is not Completed still holds its subscription, because
    /// OnQuestObjectiveCompleted removes it. Each case mirrors the constructor's event, payload
    /// type and handler for that objective type.
    /// </summary>
    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            switch (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType)
            {
                case BuildingQuestObjectiveType.BuildBuilding:
                    EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                    break;
                case BuildingQuestObjectiveType.HaveBuildingAmount:
                    EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                    break;
                case BuildingQuestObjectiveType.AssignCompanionToBuilding:
                    EventBus.RemoveListener<(BuildingConfig,Entity)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnCompanionAssignedToBuilding);
                    break;
                case BuildingQuestObjectiveType.AssignCompanionToHousing:
                    EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnCompanionAssignedToHousing);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the base completion logic first, then drops the listener so later events stop reaching
    /// this objective.
    /// </summary>
    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();
        
        switch (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType)
        {
            case BuildingQuestObjectiveType.BuildBuilding:
                EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                break;
            case BuildingQuestObjectiveType.HaveBuildingAmount:
                EventBus.RemoveListener<BuildingConstructData>(BuildingEvents.ON_CONSTRUCTED, OnBuildingConstructed);
                break;
            case BuildingQuestObjectiveType.AssignCompanionToBuilding:
                EventBus.RemoveListener<(BuildingConfig,Entity)>(BuildingEvents.ON_COMPANION_ASSIGNED, OnCompanionAssignedToBuilding);
                break;
            case BuildingQuestObjectiveType.AssignCompanionToHousing:
                EventBus.RemoveListener<EmployeeHousingAssignData>(VisitorEvents.EMPLOYEE_HOUSING_ASSIGN, OnCompanionAssignedToHousing);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// BuildBuilding completes when the constructed building's config Id equals the configured one.
    /// HaveBuildingAmount ignores which building was built and recounts through
    /// RetroactiveCompletionCheck, so progress is set to the current total rather than incremented
    /// per event.
    /// </summary>
    private void OnBuildingConstructed(BuildingConstructData buildingConstructEventData)
    {
        if (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType == BuildingQuestObjectiveType.BuildBuilding)
        {
            if (m_buildingQuestObjectiveConfig.BuildingConfig.Id == buildingConstructEventData.BuildingConfig.Id)
            {
                CompleteQuestObjective();
            }
        }
        else if (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType == BuildingQuestObjectiveType.HaveBuildingAmount)
        {
            RetroactiveCompletionCheck();
        }
    }

    /// <summary>
    /// Each null field in the objective config acts as a wildcard and each non-null one must match.
    /// Example: NPC A with no building accepts A at any building; building B with no NPC accepts
    /// anyone at B; both null accepts every event. A null event NPC passes only when no NPC is
    /// configured.
    /// </summary>
    private bool IsNPCAssignEventValid(BaseNPCConfig npcConfig, BuildingConfig buildingConfig)
    {
        var isNpcAndBuildingNull = m_buildingQuestObjectiveConfig.BuildingConfig == null && m_buildingQuestObjectiveConfig.NPCConfig == null;
        var isBuildingNullAndNPCMatch = m_buildingQuestObjectiveConfig.BuildingConfig == null && m_buildingQuestObjectiveConfig.NPCConfig == npcConfig;
        var isNPCNullAndBuildingMatch = m_buildingQuestObjectiveConfig.NPCConfig == null && m_buildingQuestObjectiveConfig.BuildingConfig == buildingConfig;
        var isBothMatch = m_buildingQuestObjectiveConfig.NPCConfig == npcConfig && m_buildingQuestObjectiveConfig.BuildingConfig == buildingConfig;
        return isNpcAndBuildingNull || isBuildingNullAndNPCMatch || isNPCNullAndBuildingMatch || isBothMatch;
    }
    private void OnCompanionAssignedToBuilding((BuildingConfig, Entity) eventData)
    {
        // Item2 is the entity whose NPC config is read; an entity without a BaseNPCConfig is
        // passed on as null.
        var npcConfig = ECS.HasConfig<BaseNPCConfig>(eventData.Item2) ? ECS.GetConfig<BaseNPCConfig>(eventData.Item2) : null;
        if (IsNPCAssignEventValid(npcConfig, eventData.Item1))
        {
            CompleteQuestObjective();
        }
    }

    private void OnCompanionAssignedToHousing(EmployeeHousingAssignData data)
    {
        var npcConfig = ECS.HasConfig<BaseNPCConfig>(data.Employee) ? ECS.GetConfig<BaseNPCConfig>(data.Employee) : null;
        // The room entity's Parent component leads to the building entity whose BuildingConfig is
        // compared, so data.Room must have a Parent and that entity a BuildingConfig.
        var buildingConfig = ECS.GetConfig<BuildingConfig>(ECS.Get<Parent>(data.Room).Value);
        if (IsNPCAssignEventValid(npcConfig, buildingConfig))
        {
            CompleteQuestObjective();
        }
    }
    
    /// <summary>
    /// HaveBuildingAmount sets progress to the number BasePlanningUtils reports for the configured
    /// building and completes at BuildingAmount: with amount 3 and 2 built the count is 2 and it
    /// waits, and a third construction raises it to 3 and completes. Assignment types are checked
    /// only when an NPC config is set.
    /// </summary>
    protected override void RetroactiveCompletionCheck()
    {
        if (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType == BuildingQuestObjectiveType.HaveBuildingAmount)
        {
            int buildingQuantity = BasePlanningUtils.GetBuildableObjectNumByConfig(m_buildingQuestObjectiveConfig.BuildingConfig);
            SetCompletionCount(buildingQuantity);
            if (CompletionCount >= m_buildingQuestObjectiveConfig.BuildingAmount)
            {
                CompleteQuestObjective();
            }
        }
        else if (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType == BuildingQuestObjectiveType.AssignCompanionToBuilding
                 && m_buildingQuestObjectiveConfig.NPCConfig != null)
        {
            var workingVisitorQuery = m_workingVisitors.Query;
            // The shared filter narrows the query to entities using the configured NPC config, and
            // any single match working at the configured building (any building when none is
            // configured) completes the objective, as in the live event check.
            workingVisitorQuery.SetSharedComponentFilter(new Engine.GeneralECS.Runtime.Common.ConfigComponent(){Value = m_buildingQuestObjectiveConfig.NPCConfig});
            // Copies the assignment of every filtered entity into a temporary native array;
            // isAssigned ORs the check over all of them, so one valid assignment is enough.
            var assignments = workingVisitorQuery.ToComponentDataArray<CompanionBuildingAssigningComponent>(Allocator.Temp);
            bool isAssigned = false;
            foreach (var assignment in assignments)
            {
                isAssigned |= IsNPCAssignEventValid(m_buildingQuestObjectiveConfig.NPCConfig, ECS.GetConfig<BuildingConfig>(assignment.Building));
            }
            // Disposed before the early return so the temporary array is released on both paths.
            assignments.Dispose();
            if (!isAssigned)
            {
                return;
            }

            CompleteQuestObjective();
        } else if (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType == BuildingQuestObjectiveType.AssignCompanionToHousing
                   && m_buildingQuestObjectiveConfig.NPCConfig != null)
        {
            // Housing needs only one living visitor or employee entity using the configured NPC
            // config; unlike the live housing event, the configured building is not consulted
            // here.
            var livingVisitorQuery = m_livingVisitors.Query;
            livingVisitorQuery.SetSharedComponentFilter(new Engine.GeneralECS.Runtime.Common.ConfigComponent(){Value = m_buildingQuestObjectiveConfig.NPCConfig});
            if (livingVisitorQuery.CalculateEntityCount() == 0)
            {
                return;
            }

            CompleteQuestObjective();
        }
    }

    /// <summary>
    /// Single-event types need one completion; HaveBuildingAmount uses the same amount as its
    /// completion threshold, and an unknown type reports 0.
    /// </summary>
    public override int MaxCompletionCount()
    {
        switch (m_buildingQuestObjectiveConfig.BuildingQuestObjectiveType)
        {
            case BuildingQuestObjectiveType.BuildBuilding:
                return 1;
            case BuildingQuestObjectiveType.HaveBuildingAmount:
                return m_buildingQuestObjectiveConfig.BuildingAmount;
            case BuildingQuestObjectiveType.AssignCompanionToBuilding:
                return 1;
            case BuildingQuestObjectiveType.AssignCompanionToHousing:
                return 1;
            default:
                return 0;
        }
    }
    
    /// <summary>
    /// Static, so every instance shares this wrapper: entities with LivingComponent and
    /// ConfigComponent that also carry a visitor or employee tag.
    /// </summary>
    private static readonly EntityQueryWrapper m_livingVisitors = new(() => ECS.GetEntityQuery(new()
    {
        All = new[]
        {
            ComponentType.ReadOnly<LivingComponent>(),
            ComponentType.ReadOnly<Engine.GeneralECS.Runtime.Common.ConfigComponent>()
        },
        Any = new[]
        {
            ComponentType.ReadOnly<VisitorTagComponent>(),
            ComponentType.ReadOnly<EmployeeTagComponent>(),
        }
    }));
    
    /// <summary>
    /// The Any list holds one tag, so the employee tag is effectively required alongside the
    /// assignment and config components.
    /// </summary>
    private static readonly EntityQueryWrapper m_workingVisitors = new(() => ECS.GetEntityQuery(new()
    {
        All = new[]
        {
            ComponentType.ReadOnly<CompanionBuildingAssigningComponent>(),
            ComponentType.ReadOnly<Engine.GeneralECS.Runtime.Common.ConfigComponent>(),
        },
        Any = new[]
        {
            ComponentType.ReadOnly<EmployeeTagComponent>(),
        }
    }));
}
