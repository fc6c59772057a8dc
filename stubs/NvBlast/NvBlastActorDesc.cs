// Stand-in for NvBlastActorDesc: the initial health of a new actor's bonds and lower support chunks.
public struct NvBlastActorDesc
{
    public float uniformInitialBondHealth;
    public float uniformInitialLowerSupportChunkHealth;
}
