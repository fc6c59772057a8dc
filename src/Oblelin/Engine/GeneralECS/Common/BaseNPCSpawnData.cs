using UnityEngine;

namespace Oblelin.Engine.GeneralECS.Common
{
    /// <summary>
    /// Where a base NPC appears (Rotation in Euler angles) and whether it is hired at once.
    /// </summary>
    public struct BaseNPCSpawnData
    {
        public Vector3 Position;
        public Vector3 Rotation;
        public bool HireInstantly;
    }
}
