/// <summary>
/// Unity tag names as constants; each must match a tag defined in the project.
/// </summary>
public static class Tags
{
    public const string PLAYER      = "Player";
    public const string ENEMY       = "Enemy";
    public const string DRONE           = "Drone";
    public const string FISHING_DRONE   = "FishingDrone";
}
