/*
 * Zone component, marked ZoneRequiredComponent, naming an addressable scene and an Activate flag;
 * Odin serializes both properties.
 */
using System;
using Unity.Properties;
using UnityEngine.AddressableAssets;
using Sirenix.Serialization;

namespace Oblelin.Engine.ZoneManagement
{
    [Serializable]
    [ZoneRequiredComponent]
    public class StaticSceneComponent : IZoneComponent
    {
        [OdinSerialize]
        public AssetReference Scene { get; set; }

        [OdinSerialize]
        public bool Activate { get; set; }
    }
}
