/*
 * Every method passes its entity and arguments on to the ECS method of the same name and returns
 * that result unchanged.
 */
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// The ECS helpers in the form entity.Get&lt;T&gt;(), on the default world's EntityManager.
    /// </summary>
    public static class EntityExtensions
    {
        public static T Get<T>(this Entity entity) where T : struct, IComponentData => ECS.Get<T>(entity);

        /// <summary>
        /// Unlike Get, T has no struct constraint, so class components are accepted here.
        /// </summary>
        public static T GetObject<T>(this Entity entity) where T : IComponentData => ECS.GetObject<T>(entity);

        public static T GetConfig<T>(this Entity entity) where T : EntityConfig => ECS.GetConfig<T>(entity);

        public static DynamicBuffer<T> GetDynamicBuffer<T>(this Entity entity) where T : struct, IBufferElementData => ECS.GetDynamicBuffer<T>(entity);

        public static bool Has<T>(this Entity entity) where T : struct, IComponentData => ECS.Has<T>(entity);

        /// <summary>
        /// Needs a class component, where Has needs a struct.
        /// </summary>
        public static bool HasObject<T>(this Entity entity) where T : class, IComponentData => ECS.HasObject<T>(entity);

        public static bool HasConfig<T>(this Entity entity) where T : EntityConfig => ECS.HasConfig<T>(entity);

        public static bool HasDynamicBuffer<T>(this Entity entity) where T : struct, IBufferElementData => ECS.HasDynamicBuffer<T>(entity);

        /// <summary>
        /// Returns the bool ECS.Add gives back for the entity and this component value.
        /// </summary>
        public static bool Add<T>(this Entity entity, T component) where T : struct, IComponentData => ECS.Add(entity, component);

        /// <summary>
        /// No struct constraint and no value, so any IComponentData type can be added this way.
        /// </summary>
        public static bool Add<T>(this Entity entity) where T : IComponentData => ECS.Add<T>(entity);

        /// <summary>
        /// T only has to be a class; it need not be an IComponentData.
        /// </summary>
        public static void AddObject<T>(this Entity entity, T component) where T : class => ECS.AddObject(entity, component);

        public static void Set<T>(this Entity entity, T component) where T : struct, IComponentData => ECS.Set(entity, component);

        /// <summary>
        /// T has no struct constraint, so class components can be removed as well as structs.
        /// </summary>
        public static bool Remove<T>(this Entity entity) where T : IComponentData => ECS.Remove<T>(entity);
    }
}
