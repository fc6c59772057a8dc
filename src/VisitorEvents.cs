using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Visitor;
using Unity.Entities;

public class VisitorEvents
{
    /// <summary>
    /// (Visitor, Command Buffer) Will kill the provided visitor
    /// at the end of the frame, and allow for a command buffer to be passed
    /// to allow for structural changes in the Leave makeup
    /// </summary>
    public static readonly EventBusEvent<(Entity, EntityCommandBuffer)> LEAVE = new EventBusEvent<(Entity, EntityCommandBuffer)>();

    /// <summary>
    /// Entity is the newly recruited Visitor.
    /// Tuple arg is a VisitorHireType
    /// </summary>
    public static readonly EventBusEvent<(Entity, VisitorHireType)> HIRE = new EventBusEvent<(Entity, VisitorHireType)>();

    /// <summary>
    /// Entity is the visitor that got a house assigned to them.
    /// </summary>
    public static readonly EventBusEvent<Entity> ASSIGNING = new EventBusEvent<Entity>();

    public static readonly EventBusEvent<Entity> FOUND_HOUSE = new EventBusEvent<Entity>();
    
    /// <summary>
    /// The assign and remove events carry the same data type, so listeners tell them apart by which
    /// event fired.
    /// </summary>
    public static readonly EventBusEvent<EmployeeHousingAssignData> EMPLOYEE_HOUSING_ASSIGN = new EventBusEvent<EmployeeHousingAssignData>();
    public static readonly EventBusEvent<EmployeeHousingAssignData> EMPLOYEE_HOUSING_REMOVE = new EventBusEvent<EmployeeHousingAssignData>();
    public static readonly EventBusEvent<Entity> EMPLOYEE_HOUSING_CLEANUP = new EventBusEvent<Entity>();

    public static readonly EventBusEvent<Entity> EMPLOYEE_UI_SELECT = new EventBusEvent<Entity>();

    /// <summary>
    /// The data tuple contains the <see cref="Entity"/> and a bool determining if is satisfied (true) or not satisfied (false)
    /// </summary>
    public static readonly EventBusEvent<(Entity, bool)> NEED_SATISFIED = new EventBusEvent<(Entity, bool)>();

    public static readonly EventBusEvent<BaseNpcLogic> ON_NPC_HOVER_ENTER = new EventBusEvent<BaseNpcLogic>();
    public static readonly EventBusEvent<BaseNpcLogic> ON_NPC_HOVER_EXIT = new EventBusEvent<BaseNpcLogic>();
    /// <summary>
    /// Interaction is identified by UniqueId, not by Entity, so listeners still get a lasting id
    /// even if the entity is recreated.
    /// </summary>
    public static readonly EventBusEvent<UniqueId> ON_VISITOR_INTERACTION = new EventBusEvent<UniqueId>();
    
    /// <summary>
    /// Carries the entity of the employee who was fired.
    /// </summary>
    public static readonly EventBusEvent<Entity> EMPLOYEE_FIRED = new EventBusEvent<Entity>();
}
