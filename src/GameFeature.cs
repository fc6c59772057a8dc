/// <summary>
/// A feature that unlock actions switch on; the unlocked set is kept in the persistent game data.
/// </summary>
public enum GameFeature
{
    Harvesting,
    Fishing,
    SecretSparkles
}
