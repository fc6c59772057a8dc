/// <summary>
/// Bit mask of the operations a building animates; an animation controller switches every
/// BuildingOperationCommon whose type shares a bit with its own. The bits come from the prefabs;
/// no code names one.
/// </summary>
[System.Flags]
public enum BuildingOperationType
{
}
