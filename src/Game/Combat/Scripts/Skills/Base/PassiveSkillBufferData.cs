/*
 * ECS buffer element holding a passive skill's config id together with its index.
 */
using Oblelin.Engine.Database;
using Unity.Entities;

namespace Game.Combat.Scripts.Skills.Base
{
    public struct PassiveSkillBufferData : IBufferElementData
    {
        public int Index;
        public ConfigId ConfigID;
    }
}
