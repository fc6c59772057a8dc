/*
 * Saves a dynamic buffer of T as a copied array inside a DataContainer tagged with T's type id. It
 * restores the buffer by adding one to the destination entity and appending the elements in their
 * saved order.
 */
using Oblelin.Engine.Serialization;
using Unity.Entities;

namespace Oblelin.Engine.Serialization.Codecs
{
    public class BufferCodec<T> : IComponentCodec where T : struct, IBufferElementData
    {
        public DataContainer Encode(EntityManager entityManager, Entity source)
        {
            var buff = entityManager.GetBuffer<T>(source);
            // An empty buffer is stored with null data; Decode still adds an empty buffer for it.
            if (buff.Length == 0)
            {
                return new DataContainer()
                {
                    TypeId = SerializationSettings.Instance.GetTypeId(typeof(T)), Data = null,
                };
            }

            T[] data = new T[buff.Length];
            for (int i = 0; i < buff.Length; i++)
            {
                data[i] = buff[i];
            }

            return new DataContainer()
            {
                TypeId = SerializationSettings.Instance.GetTypeId(typeof(T)), Data = data
            };
        }

        public void Decode(EntityManager entityManager, DataContainer source, Entity dest)
        {
            var buff = entityManager.AddBuffer<T>(dest);

            var typedData = (T[])source.Data;
            if (typedData != null)
            {
                // Reserving capacity first avoids regrowth while appending, e.g. 100 elements
                // allocate once.
                buff.EnsureCapacity(typedData.Length);
                foreach (var v in typedData)
                {
                    buff.Add(v);
                }
            }
        }
    }
}
