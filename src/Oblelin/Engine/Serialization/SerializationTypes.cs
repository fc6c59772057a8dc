/*
 * Save types for an ECS world: a codec contract that encodes one entity's component into a
 * DataContainer and decodes it onto another entity, persistent entity ids, a save path component,
 * and plain records of serialized entities and world time.
 */
using Oblelin.Engine.Serialization.Codecs;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Engine.Serialization
{
    public interface IComponentCodec
    {
        DataContainer Encode(EntityManager entityManager, Entity source);
        void Decode(EntityManager entityManager, DataContainer source, Entity dest);
    }

    public enum PersistentEntities
    {
        GlobalReputation = 1
    }

    public struct PersistentEntityComponent : IComponentData
    {
        public int Id;
        public const int DynamicEntitiesOffset = 65535;
    }

    public struct SaveGameComponent : IComponentData
    {
        /// <summary>
        /// A fixed-size unmanaged string keeps the component blittable but bounds the path length.
        /// </summary>
        public FixedString4096 FilePath;
    }

    public struct SerializedEntity
    {
        public int ID;
        public string Name;
        public Tag[] Tags;
        public DataContainer[] Components;
        public DataContainer[] SharedComponents;
        public DataContainer[] Buffers;
    }

    public struct SerializedWorld
    {
        public SerializedEntity[] Entities;
        public double Time;
    }
}
