using UnityEngine;
using ArgumentException = System.ArgumentException; 

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Provide an interface to convert the Storage object into a serializable class that replaces the default SerializableStorage class.
    /// </summary>
    interface IStorageMember
    {
        /// <summary>
        /// The type name is stored so the right type can be created again on load.
        /// </summary>
        string Name { get; set; }
        string TypeAssemblyQualifiedName { get; }

        void Serialize(ref DirectDataWriter writer);
        void Deserialize(ref DirectDataReader reader);
    }
}
