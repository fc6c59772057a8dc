using Unity.Entities;
using UnityEngine;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// The pose a spaceship ends its landing at.
    /// </summary>
    public struct EndLandingTransformComponent : IComponentData
    {
        public Vector3 Position;
        public Quaternion Rotation;
    }
}
