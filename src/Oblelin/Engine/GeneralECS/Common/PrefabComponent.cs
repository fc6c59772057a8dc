/*
 * A serializable config component holding one addressable asset reference.
 */
using System;
using UnityEngine.AddressableAssets;

namespace Oblelin.Engine.GeneralECS.Common
{
    [Serializable]
    public class PrefabComponent : IConfigComponentData
    {
        public AssetReference PrefabId;
    }
}
