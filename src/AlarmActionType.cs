/// <summary>
/// The two alarm actions: switching an alarm on or off.
/// </summary>
public enum AlarmActionType
{
    ActivateAlarm,
    DeactivateAlarm,
}
