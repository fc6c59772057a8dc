// Stand-in for Unity.AI.Navigation.CollectObjects: which objects a navmesh surface gathers.
namespace Unity.AI.Navigation
{
    public enum CollectObjects
    {
        All,
        Volume,
        Children
    }
}
