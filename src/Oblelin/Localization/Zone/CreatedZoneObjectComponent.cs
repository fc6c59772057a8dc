/*
 * ECS component recording an object created in a zone: the zone config id, a reference id, and its
 * position and rotation.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Localization.Zone
{
    public struct CreatedZoneObjectComponent : IComponentData
    {
        public ConfigId ZoneId;
        public UniqueId ReferenceId;
        public Vector3 Position;
        public Quaternion Rotation;
    }
}
