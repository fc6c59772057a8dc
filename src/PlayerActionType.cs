/// <summary>
/// Player actions: activate, deactivate or teleport; ActivatePlayer is the zero default.
/// </summary>
public enum PlayerActionType
{
    ActivatePlayer,
    DeactivatePlayer,
    TeleportPlayer,
}
