using Unity.Entities;

namespace Oblelin.Engine.Serialization.Codecs
{
    /// <summary>
    /// Restores an unmanaged component from its saved value on the destination entity.
    /// </summary>
    public class ComponentCodec<T> : IComponentCodec where T : struct, IComponentData
    {
        public void Decode(EntityManager entityManager, DataContainer source, Entity dest)
        {
            // Null data adds the component with default contents, as for a tag component or an
            // unset value.
            if (source.Data == null)
            {
                entityManager.AddComponent<T>(dest);
                return;
            }

            entityManager.AddComponentData(dest, (T)source.Data);
        }
    }
}
