using Unity.Entities;

/// <summary>
/// Helpers that fetch an entity buffer and add one when the entity lacks it.
/// </summary>
public static class EntityManagerExtensions
{
    /// <summary>
    /// Get the <see cref="DynamicBuffer{TBufferElement}"/> of a <see cref="Entity"/>.
    /// Add one if not present.
    /// </summary>
    /// <param name="entityManager">The <see cref="EntityManager"/></param>
    /// <param name="entity">The building</param>
    /// <returns>The requested buffer.</returns>
    public static DynamicBuffer<TBufferElement> GetOrCreateBuffer<TBufferElement>(
        this EntityManager entityManager,
        Entity entity)
        where TBufferElement : unmanaged, IBufferElementData =>
        entityManager.HasComponent<TBufferElement>(entity)
            ? entityManager.GetBuffer<TBufferElement>(entity)
            : entityManager.AddBuffer<TBufferElement>(entity);
    
    /// <summary>
    /// Get the <see cref="DynamicBuffer{TBufferElement}"/> of a <see cref="Entity"/>.
    /// Add one if not present.
    /// </summary>
    /// <param name="entityManager">The <see cref="EntityManager"/></param>
    /// <param name="entity">The building</param>
    /// <param name="ecb">The <see cref="EntityCommandBuffer"/></param>
    /// <returns>The requested buffer.</returns>
    public static DynamicBuffer<TBufferElement> GetOrCreateBuffer<TBufferElement>(
        this EntityManager entityManager,
        Entity entity,
        EntityCommandBuffer ecb)
        where TBufferElement : unmanaged, IBufferElementData =>
        entityManager.HasComponent<TBufferElement>(entity)
            ? entityManager.GetBuffer<TBufferElement>(entity)
            : ecb.AddBuffer<TBufferElement>(entity);
}
