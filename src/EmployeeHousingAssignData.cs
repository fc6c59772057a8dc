using Unity.Entities;

/// <summary>
/// Payload of the employee housing assign and remove events: the employee and the room.
/// </summary>
public struct EmployeeHousingAssignData
{
    public Entity Employee;
    public Entity Room;
}
