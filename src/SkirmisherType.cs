/// <summary>
/// Skirmisher kinds: ProximityDetonator, the zero default, or KamikazeCharger.
/// </summary>
public enum SkirmisherType
{
    ProximityDetonator,
    KamikazeCharger,
}
