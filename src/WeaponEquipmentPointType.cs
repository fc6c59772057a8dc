/// <summary>
/// Body points on a character where a weapon can be equipped.
/// </summary>
public enum WeaponEquipmentPointType
{
    RightHand,
    LeftHand,
    Back,
    RightHip,
    LeftHip
}
