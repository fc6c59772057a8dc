/*
 * Saves and restores a managed component object of type T, storing the object itself in the
 * container, or a clone when T implements ICloneable.
 */
using System;
using Unity.Entities;

namespace Oblelin.Engine.Serialization.Codecs
{
    public class ComponentObjectCodec<T> : IComponentCodec where T : class
    {
        private bool m_isCloneable = typeof(ICloneable).IsAssignableFrom(typeof(T));

        public DataContainer Encode(EntityManager entityManager, Entity source)
        {
            object data = entityManager.GetComponentObject<T>(source);
            // Without a clone the container holds the live component, so later changes on the
            // entity appear in the saved data.
            if (m_isCloneable)
                data = ((ICloneable)data).Clone();
            return new DataContainer()
            {
                TypeId = SerializationSettings.Instance.GetTypeId(typeof(T)), Data = data
            };
        }

        public void Decode(EntityManager entityManager, DataContainer source, Entity dest)
        {
            entityManager.AddComponentObject(dest, (T)source.Data);
        }
    }
}
