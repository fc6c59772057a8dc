/*
 * Saves a shared component value of type T, boxed in a DataContainer, and re-adds it as shared
 * component data on the destination entity.
 */
using Unity.Entities;

namespace Oblelin.Engine.Serialization.Codecs
{
    public class SharedComponentCodec<T> : IComponentCodec where T : struct, ISharedComponentData
    {
        public DataContainer Encode(EntityManager entityManager, Entity source)
        {
            object data = null;
            data = entityManager.GetSharedComponentData<T>(source);

            return new DataContainer
            {
                TypeId = SerializationSettings.Instance.GetTypeId(typeof(T)), Data = data
            };
        }

        public void Decode(EntityManager entityManager, DataContainer source, Entity dest)
        {
            // Data must be a boxed T; null or another type makes the cast throw.
            entityManager.AddSharedComponentData(dest, (T)source.Data);
        }
    }
}
