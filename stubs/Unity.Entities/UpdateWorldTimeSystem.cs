// Stand-in for Unity.Entities.UpdateWorldTimeSystem: advances the world's time by the engine's frame delta.
using System;
using Unity.Core;

namespace Unity.Entities
{
    [UpdateInGroup(typeof(InitializationSystemGroup), OrderFirst = true)]
    internal sealed class UpdateWorldTimeSystem : SystemBase
    {
        const float k_MaximumDeltaTime = 1f / 3f;

        protected override void OnUpdate()
        {
            var deltaTime = Math.Min(UnityEngine.Time.deltaTime, k_MaximumDeltaTime);
            World.SetTime(new TimeData(Time.ElapsedTime + deltaTime, deltaTime));
        }
    }
}
