using Unity.Entities;

namespace Oblelin.Engine.Serialization.Codecs
{
    /// <summary>
    /// Saves an unmanaged component by value and restores it on the destination entity on load.
    /// </summary>
    public class ComponentCodec<T> : IComponentCodec where T : struct, IComponentData
    {
        public DataContainer Encode(EntityManager entityManager, Entity source)
        {
            return new DataContainer
            {
                TypeId = SerializationSettings.Instance.GetTypeId(typeof(T)), Data = entityManager.GetComponentData<T>(source)
            };
        }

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
