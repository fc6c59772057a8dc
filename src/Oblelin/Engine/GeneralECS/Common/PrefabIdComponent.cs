/*
 * A serializable managed entity component that stores an asset GUID as a plain string.
 */
using System;
using Unity.Entities;
using UnityEngine.AddressableAssets;

namespace Oblelin.Engine.GeneralECS.Common
{
    [Serializable]
    public class PrefabIdComponent : IComponentData
    {
        public string AssetGUID;
    }
}
