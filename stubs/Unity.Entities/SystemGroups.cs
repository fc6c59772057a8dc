// Stand-in for the standard Unity.Entities root system groups the player loop updates.
namespace Unity.Entities
{
    public class InitializationSystemGroup : ComponentSystemGroup
    {
    }

    public class SimulationSystemGroup : ComponentSystemGroup
    {
    }

    public class PresentationSystemGroup : ComponentSystemGroup
    {
    }
}
