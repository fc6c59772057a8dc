/*
 * Lists the objects placed in a zone, each with a reference id, position, rotation and entity
 * config. Unity serializes the backing fields, while Odin handles the id.
 */
using Oblelin.Engine.GeneralECS.Common;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
    [Serializable]
    public class ZoneObject
    {
        [field: OdinSerialize]  // this is needed for non ECS serialization
        public UniqueId ReferenceId { get; set; }

        [field: SerializeField]
        public Vector3 Position { get; set; }

        [field: SerializeField]
        public Quaternion Rotation { get; set; }

        [field: SerializeField]
        public EntityConfig Config { get; set; }
    }

    [Serializable]
    public class ZoneObjectsComponent : IZoneComponent
    {
        /// <summary>
        /// Starts as an empty list rather than null, so Objects can be appended to directly.
        /// </summary>
        [field: SerializeField]
        public List<ZoneObject> Objects { get; set; } = new List<ZoneObject>();
    }
}
