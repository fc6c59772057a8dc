// Stand-in for Unity.Entities.EntityQueryManagedComponentExtensions: singletons of class components.
namespace Unity.Entities
{
    public static class EntityQueryManagedComponentExtensions
    {
        public static T GetSingleton<T>(this EntityQuery query) where T : class, IComponentData
        {
            return new EntityManager(query.m_Store).GetComponentObject<T>(query.GetSingletonEntity());
        }
    }
}
