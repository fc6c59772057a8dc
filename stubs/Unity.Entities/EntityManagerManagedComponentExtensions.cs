// Stand-in for Unity.Entities.EntityManagerManagedComponentExtensions: class components read and written by type.
namespace Unity.Entities
{
    public static class EntityManagerManagedComponentExtensions
    {
        public static T GetComponentData<T>(this EntityManager manager, Entity entity) where T : class, IComponentData
        {
            return manager.GetComponentObject<T>(entity);
        }

        public static void SetComponentData<T>(this EntityManager manager, Entity entity, T componentData) where T : class, IComponentData
        {
            manager.m_Store.SetObject(entity, TypeManager.GetTypeIndex<T>(), componentData);
        }

        public static void AddComponentData<T>(this EntityManager manager, Entity entity, T componentData) where T : class, IComponentData
        {
            var typeIndex = TypeManager.GetTypeIndex<T>();
            manager.m_Store.AddType(entity, typeIndex);
            manager.m_Store.SetObject(entity, typeIndex, componentData);
        }
    }
}
