/*
 * Wraps one named value of type T so the direct reader and writer can store it by key. Its type
 * name comes from the cached TypeInfo<T>.
 */
using Oblelin.Engine;

namespace Oblelin.Game.SaveLoad
{
    internal struct StorageMember<T> : IStorageMember
    {
        public T Value;

        public string Name { get; set; }

        public string TypeAssemblyQualifiedName
        {
            get
            {
                return TypeInfo<T>.AssemblyQualifiedName;
            }
        }

        public void Deserialize(ref DirectDataReader reader)
        {
            reader.Read(ref Value, Name);
        }

        public void Serialize(ref DirectDataWriter writer)
        {
            writer.Write(Value, Name);
        }
    }
}
