// Stand-in for Unity.Entities.SystemBase: a system with OnUpdate, Entities.ForEach and per-entity accessors.
using Unity.Jobs;

namespace Unity.Entities
{
    public abstract class SystemBase : ComponentSystemBase
    {
        /// <summary>
        /// Each read makes a new description bound to this system, while in Unity the code
        /// generator replaces these calls.
        /// </summary>
        protected ForEachLambdaJobDescription Entities => new ForEachLambdaJobDescription(this);

        protected JobHandle Dependency { get; set; }

        protected abstract void OnUpdate();

        public sealed override void Update()
        {
            RunUpdate(OnUpdate);
        }

        protected void CompleteDependency()
        {
            Dependency.Complete();
        }

        protected T GetComponent<T>(Entity entity) where T : struct, IComponentData
        {
            return EntityManager.GetComponentData<T>(entity);
        }

        protected void SetComponent<T>(Entity entity, T component) where T : struct, IComponentData
        {
            EntityManager.SetComponentData(entity, component);
        }

        protected bool HasComponent<T>(Entity entity) where T : struct, IComponentData
        {
            return EntityManager.HasComponent<T>(entity);
        }

        protected DynamicBuffer<T> GetBuffer<T>(Entity entity) where T : struct, IBufferElementData
        {
            return EntityManager.GetBuffer<T>(entity);
        }
    }
}
