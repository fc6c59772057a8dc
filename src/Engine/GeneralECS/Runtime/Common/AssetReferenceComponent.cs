using Unity.Entities;
using UnityEngine.AddressableAssets;

namespace Engine.GeneralECS.Runtime.Common
{
    /// <summary>
    /// The addressable prefab an entity's game object is spawned from.
    /// </summary>
    public struct AssetReferenceComponent : ISharedComponentData
    {
        public AssetReference Reference;
    }
}
