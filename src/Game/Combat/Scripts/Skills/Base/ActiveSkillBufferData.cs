/*
 * ECS buffer element holding one active skill's config id.
 */
using Oblelin.Engine.Database;
using Unity.Entities;

namespace Game.Combat.Scripts.Skills.Base
{
    public struct ActiveSkillBufferData : IBufferElementData
    {
        public ConfigId ConfigID;
    }
}
