/*
 * ECS component storing corporation level as a uint and experience as a ulong.
 */
using Unity.Entities;

namespace Game.Corporation
{
    public struct CorporationComponent : IComponentData
    {
        public uint Level;
        public ulong Experience;
    }
}
